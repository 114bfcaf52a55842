using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using FluentValidation;
using Newtonsoft.Json;
using Calbedex.Plugins.Core.RPC;
using TalbeZa.Core.SharedCommands;



internal sealed class FmUploadDataValidator : ValidatorBase<FmUploadData>
{
	public FmUploadDataValidator()
	{
		ClassLevelCascadeMode = CascadeMode.Stop;
		RuleFor(data => data.BuildingModelIds)
			.NotEmpty()
			.When(data => data.BIMData == null || data.BIMData.ModelId == 0, ApplyConditionTo.AllValidators)
			.WithMessage(data => ResourceStringLoader.LookupString(1372563625));
		RuleFor(data => data.BuildingBaseId)
			.NotEmpty()
			.WithMessage(ResourceStringLoader.LookupString(1372563459));
		RuleFor(data => data.RoomLevelMappings)
			.NotNull()
			.WithMessage(ResourceStringLoader.LookupString(1372564434));
		RuleFor(data => data.BaseBuildingModelId)
			.NotEmpty()
			.When(data => data.BIMData != null && data.BIMData.ModelId != 0, ApplyConditionTo.AllValidators)
			.WithMessage(ResourceStringLoader.LookupString(1372564399));
		When(data => data?.BIMData != null, AddBimDataRules);
	}

	private void AddBimDataRules()
	{
		RuleFor(data => data.BIMData.ModelId)
			.NotNull()
			.When(data => data.BuildingModelIds != null && !data.BuildingModelIds.Any(), ApplyConditionTo.AllValidators)
			.WithMessage(data => ResourceStringLoader.LookupString(1372563545));
		RuleFor(data => data.BIMData.ModelId)
			.NotEmpty()
			.When(data => data.BaseBuildingModelId != 0, ApplyConditionTo.AllValidators)
			.WithMessage(ResourceStringLoader.LookupString(1372564318));
		RuleFor(data => data.BIMData.BuildingId)
			.NotEmpty()
			.WithMessage(ResourceStringLoader.LookupString(1372564237));
	}
}

[ComVisible(false)]
public static class MessageBoxService
{
	private static bool initialized;

	private static string baseUrl;

	private static Func<string, object[], string> formatText;

	private static int defaultWidth = 400;

	private static int defaultHeight = 180;

	private static Func<string, IDialogWindow> windowFactory = null;

	private static Action<Action> dispatch = action => Application.Current.Dispatcher.Invoke(action);

	private static bool loadPage = true;

	public static bool IsInitialized()
	{
		return initialized;
	}

	private static void SetInitialized(bool value)
	{
		initialized = value;
	}

	public static void Initialize(string url, Func<string, IDialogWindow> factory, Func<string, object[], string> format, Action<Action> dispatcher, bool shouldLoadPage)
	{
		baseUrl = url;
		windowFactory = factory;
		Func<string, object[], string> func = format;
		if (format == null)
		{
			func = (string id, object[] args) => id;
		}
		formatText = func;
		Action<Action> action = dispatcher;
		if (dispatcher == null)
		{
			action = delegate(Action toInvoke)
			{
				Application.Current.Dispatcher.Invoke(toInvoke);
			};
		}
		dispatch = action;
		loadPage = shouldLoadPage;
		SetInitialized(true);
	}

	private static IDialogWindow CreateWindow(string pageUrl, int width, int height, Action onClose)
	{
		if (!IsInitialized())
		{
			throw new Exception(ResourceStringLoader.LookupString(1372519589));
		}
		IDialogWindow result = windowFactory(pageUrl);
		result.SetHeight(height);
		result.SetSizeToContent(SizeToContent.Height);
		result.Width = width;
		if (loadPage)
		{
			string s = baseUrl + ResourceStringLoader.LookupString(1372519504);
			result.GetViewModel().Source = new Uri(s);
		}
		CancelEventHandler cancelEventHandler = null;
		cancelEventHandler = delegate(object sender, CancelEventArgs args)
		{
			cancelEventHandler -= cancelEventHandler;
			if (onClose != null)
			{
				Window window = sender as Window;
				if (window != null && !window.DialogResult.HasValue)
				{
					onClose();
				}
			}
		};
		result.AddClosingHandler(cancelEventHandler);
		return result;
	}

	public static void Show(string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, Action onClose, MessageBoxCommands.MessageBoxButton2[] buttons)
	{
		Show(string.Empty, headerText, bodyText, iconType, onClose, buttons);
	}

	public static void Show(string pageUrl, string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, Action onClose, MessageBoxCommands.MessageBoxButton2[] buttons)
	{
		Show(pageUrl, headerText, bodyText, iconType, defaultWidth, defaultHeight, onClose, buttons);
	}

	public static MessageBoxCommands.MessageBoxResult2? ShowConfirm(string pageUrl, string headerText, string bodyText)
	{
		return ShowChoice(pageUrl, headerText, bodyText, ResourceStringLoader.LookupString(1372546351), ResourceStringLoader.LookupString(1372546325));
	}

	public static MessageBoxCommands.MessageBoxResult2? ShowChoice(string pageUrl, string headerText, string bodyText, string cancelText, string okText)
	{
		MessageBoxCommands.MessageBoxResult2? result = null;
		Show(pageUrl, headerText, bodyText, MessageBoxCommands.MessageBoxButtons.Warning, delegate
		{
			result = null;
		}, new MessageBoxCommands.MessageBoxButton2[2]
		{
			new MessageBoxCommands.MessageBoxButton2
			{
				uni = MessageBoxCommands.ButtonType.OK,
				unh = formatText(okText, new object[0]),
				unj = delegate
				{
					result = MessageBoxCommands.MessageBoxResult2.OK;
				}
			},
			new MessageBoxCommands.MessageBoxButton2
			{
				uni = MessageBoxCommands.ButtonType.Standard,
				unh = formatText(cancelText, new object[0]),
				unj = delegate
				{
					result = MessageBoxCommands.MessageBoxResult2.Cancel;
				}
			}
		});
		return result;
	}

	public static void Show(string pageUrl, string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, int width, int height, Action onClose, MessageBoxCommands.MessageBoxButton2[] buttons)
	{
		dispatch(delegate
		{
			IDialogWindow window = CreateWindow(pageUrl, width, height, onClose);
			MessageBoxCommands messageBoxCommands = new MessageBoxCommands();
			Dictionary<int, Action> buttonActions = new Dictionary<int, Action>();
			List<MessageBoxCommands.MessageBoxComponentButtonInfo> list = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();
			int num = 1;
			foreach (MessageBoxCommands.MessageBoxButton2 button in buttons)
			{
				list.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo
				{
					ButtonID = num,
					ButtonText = button.unh,
					ButtonType = button.uni
				});
				buttonActions.Add(num, button.unj);
				num++;
			}
			messageBoxCommands.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo
			{
				MessageBoxButtonInfos = list,
				MessageBoxHeaderText = headerText,
				MessageBoxBodyText = bodyText,
				MessageBoxIconType = iconType
			};
			messageBoxCommands.OnMessageBoxButtonClickAction = delegate(int buttonId)
			{
				dispatch(delegate
				{
					window.SetDialogResult(true);
					window.Close3();
					Action buttonAction = buttonActions[buttonId];
					if (buttonAction != null)
					{
						buttonAction();
					}
				});
			};
			window.GetViewModel().qbf(messageBoxCommands);
			window.GetDialogResult();
		});
	}
}

