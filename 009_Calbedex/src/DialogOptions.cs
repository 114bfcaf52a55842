/*
 * Dialog settings are held in a mutable struct with get/set method pairs. A static constructor
 * builds two presets, Primary and Secondary. They share a title and an empty description and
 * differ in message text and icon type. Because DialogOptions is a value type, copying a preset
 * into a local and changing it leaves the static field unchanged. The _commands array and
 * _onClosed delegate are still shared by reference between copies.
 */
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using System;

public struct DialogOptions
{
	public static DialogOptions Primary;
	public static DialogOptions Secondary;

	private string _title;
	private int? _width;
	private int? _height;
	private string _text;
	private string _description;
	private MessageBoxIconType2 _buttonSet;
	private Action _onClosed;
	private MessageBoxCommandData[] _commands;

	/// <summary>
	/// Width, height, commands and the close callback stay at their defaults in both presets, so
	/// size is null unless set.
	/// </summary>
	static DialogOptions()
	{
		DialogOptions options = default(DialogOptions);
		options.SetTitle("CyneLin");
		options.SetText(MessageCatalog.MessageTemplate004.Render());
		options.SetDescription(string.Empty);
		options.SetButtonSet(MessageBoxIconType2.Info);
		Primary = options;

		// Resets to default so Secondary starts from all-default fields and not from Primary's
		// values.
		options = default(DialogOptions);
		options.SetTitle("CyneLin");
		options.SetText(MessageCatalog.MessageTemplate003.Render());
		options.SetDescription(string.Empty);
		options.SetButtonSet(MessageBoxIconType2.Question);
		Secondary = options;
	}

	public string GetTitle() { return _title; }
	public void SetTitle(string title) { _title = title; }

	public int? GetWidth() { return _width; }
	public void SetWidth(int? width) { _width = width; }

	public int? GetHeight() { return _height; }
	public void SetHeight(int? height) { _height = height; }

	public string GetText() { return _text; }
	public void SetText(string text) { _text = text; }

	public string GetDescription() { return _description; }
	public void SetDescription(string description) { _description = description; }

	public MessageBoxIconType2 GetButtonSet() { return _buttonSet; }
	public void SetButtonSet(MessageBoxIconType2 buttonSet) { _buttonSet = buttonSet; }

	public Action GetOnClosed() { return _onClosed; }
	public void SetOnClosed(Action onClosed) { _onClosed = onClosed; }

	public MessageBoxCommandData[] GetCommands() { return _commands; }
	public void SetCommands(MessageBoxCommandData[] commands) { _commands = commands; }
}
