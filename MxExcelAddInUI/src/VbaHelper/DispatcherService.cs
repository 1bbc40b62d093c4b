/*
 * Runs an action on the WPF UI thread: inline when the caller is already on it or when no
 * Application exists, otherwise through a blocking Dispatcher.Invoke.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Windows.Threading;

namespace VbaHelper
{
    public static class DispatcherService
    {
        public static void Invoke(Action action)
        {
            Dispatcher dispatchObject = Application.Current?.Dispatcher;
            if (dispatchObject == null || dispatchObject.CheckAccess())
                action();
            else
                dispatchObject.Invoke(action);
        }
    }
}
