/*
 * Holds the settings for one message box behind get and set methods: title, size, message,
 * details, icon, callback and buttons. It also offers two ready-made presets. The static
 * constructor builds Ok and Cancel once. Both share one looked-up title and empty details but
 * differ in message text and icon. Their callback, buttons, width and height stay at the default
 * null.
 */
using System;

public struct MessageBoxOptions
{
    public static MessageBoxOptions Ok;
    public static MessageBoxOptions Cancel;

    private string title;
    /// <summary>
    /// Null means no size was given.
    /// </summary>
    private int? width;
    private int? height;
    private string message;
    private string details;
    private TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons icon;
    private Action callback;
    private TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2[] buttons;

    static MessageBoxOptions()
    {
        // Starting from default leaves every field null, so only the four values set here differ
        // from an unset instance.
        MessageBoxOptions options = default(MessageBoxOptions);
        options.SetTitle(ResourceStringLoader.LookupString(1372527499));
        options.SetMessage(MessageFactory.OkMessage.GetText());
        options.SetDetails(string.Empty);
        options.SetIcon(TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons.Information);
        Ok = options;

        // Ok already holds its own copy of the struct, so reusing the local variable for Cancel
        // cannot change Ok.
        options = default(MessageBoxOptions);
        options.SetTitle(ResourceStringLoader.LookupString(1372527499));
        options.SetMessage(MessageFactory.CancelMessage.GetText());
        options.SetDetails(string.Empty);
        options.SetIcon(TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons.Warning);
        Cancel = options;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public int? GetWidth()
    {
        return width;
    }

    public void SetWidth(int? value)
    {
        width = value;
    }

    public int? GetHeight()
    {
        return height;
    }

    public void SetHeight(int? value)
    {
        height = value;
    }

    public string GetMessage()
    {
        return message;
    }

    public void SetMessage(string value)
    {
        message = value;
    }

    public string GetDetails()
    {
        return details;
    }

    public void SetDetails(string value)
    {
        details = value;
    }

    public TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons GetIcon()
    {
        return icon;
    }

    public void SetIcon(TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons value)
    {
        icon = value;
    }

    public Action GetCallback()
    {
        return callback;
    }

    public void SetCallback(Action value)
    {
        callback = value;
    }

    /// <summary>
    /// Returns the array itself, so copies of this struct share one array.
    /// </summary>
    public TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2[] GetButtons()
    {
        return buttons;
    }

    public void SetButtons(TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2[] value)
    {
        buttons = value;
    }
}
