using System;
using EnvDTE;
using CommandBarButton = Microsoft.VisualStudio.CommandBars.CommandBarButton;
using ClickEventHandler = Microsoft.VisualStudio.CommandBars._CommandBarButtonEvents_ClickEventHandler;

namespace MMXVSClient {
  /// <summary>
  /// Raised with the command id of an action that was executed.
  /// </summary>
  internal delegate void CommandEvent(int Cmd);

  internal partial class CommandHandler {
    /// <summary>
    /// Window activation decides the Pascal state, solution changes rethink the bars and an
    /// options change renames the top menu.
    /// </summary>
    private void HookEvents() {
      Events events = FApplication.Events;

      windowsEvents = events.get_WindowEvents(null);
      windowsEvents.WindowActivated += new _dispWindowEvents_WindowActivatedEventHandler(WindowActivated);

      FSolutionEvents = events.SolutionEvents;
      FSolutionEvents.Opened += new _dispSolutionEvents_OpenedEventHandler(SolutionEvents_Opened);
      FSolutionEvents.AfterClosing += new _dispSolutionEvents_AfterClosingEventHandler(SolutionEvents_AfterClosing);

      MMXVSOptions.Instance().OnChange += new EventHandler(OptionsChange);
    }

    private void UnhookEvents() {
      if (windowsEvents != null) {
        windowsEvents.WindowActivated -= new _dispWindowEvents_WindowActivatedEventHandler(WindowActivated);
        windowsEvents = null;
      }

      if (FSolutionEvents != null) {
        FSolutionEvents.Opened -= new _dispSolutionEvents_OpenedEventHandler(SolutionEvents_Opened);
        FSolutionEvents.AfterClosing -= new _dispSolutionEvents_AfterClosingEventHandler(SolutionEvents_AfterClosing);
        FSolutionEvents = null;
      }

      MMXVSOptions.Instance().OnChange -= new EventHandler(OptionsChange);
    }

    /// <summary>
    /// The Tag names the action, which ButtonClick and the Pascal update look up. A click raises
    /// Click on every hooked button with the same Tag, so only the action's first button is hooked;
    /// it stays listed until UnwireButtons.
    /// </summary>
    private void InitialWireButton(CommandBarButton Button, WELRETECAction Action) {
      Button.Tag = Action.Name;
      Button.TooltipText = Action.Hint;
      if (!Action.Wired) {
        Button.Click += new ClickEventHandler(ButtonClick);
        FWiredButtons.Add(Button);
        Action.Wired = true;
      }
    }

    private void UnwireButtons() {
      foreach (CommandBarButton Button in FWiredButtons) {
        Button.Click -= new ClickEventHandler(ButtonClick);
      }

      FWiredButtons.Clear();
    }
  }
}
