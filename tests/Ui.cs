using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs windows on one thread of their own and works them the way a user would.</summary>
static class Ui
{
    // Under Mono, the timers of a form made on a second windows thread of the process never
    // ticked, so every run of the tests goes to this one thread.
    static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();

    static Ui()
    {
        Thread thread = new Thread(() => { foreach (Action run in runs.GetConsumingEnumerable()) run(); });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>Starts main on the windows' thread; the handle is set when it returns.</summary>
    public static WaitHandle Start(Action main)
    {
        ManualResetEvent ended = new ManualResetEvent(false);
        runs.Add(() => { main(); ended.Set(); });
        return ended;
    }

    public static Form WaitFor(string typeName)
    {
        for (int i = 0; i < 400; i++)
        {
            Form form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
            if (form != null) return form;
            Thread.Sleep(50);
        }
        throw new TimeoutException("No " + typeName + " window opened.");
    }

    public static void Do(Control control, Action action)
    {
        control.Invoke(action);
    }

    public static T Get<T>(Control control, Func<T> read)
    {
        return (T)control.Invoke(read);
    }

    /// <summary>Clicks OK on the open message box and returns what it said.</summary>
    public static string Answer()
    {
        Form box = WaitFor("MessageBoxForm");
        string text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
        Do(box, () => ((Button)box.Controls[0]).PerformClick());
        for (int i = 0; i < 400 && Application.OpenForms.Cast<Form>().ToArray().Contains(box); i++) Thread.Sleep(50);
        return text;
    }
}
