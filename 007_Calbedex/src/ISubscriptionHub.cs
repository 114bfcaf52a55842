using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;

internal interface ISubscriptionHub
{
    void SubscribeCommand(string command, Action action);

    void UnsubscribeCommand(string command, Action action);

    void UnsubscribeAll();
}
