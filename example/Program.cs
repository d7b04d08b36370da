// The phone's part: it starts ToDoList at the page its manifest names, hands the device the app's
// scheduled agent, and reads gestures from standard input (README.md lists them).
using System;
using Microsoft.Phone.Emulator;

var app = new ToDoList.App();
app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
new Device(app.RootFrame, () => new ScheduledTaskAgent.ScheduledAgent(), Console.In, Console.Out).Run();
