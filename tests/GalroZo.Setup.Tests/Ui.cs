using System.Reflection;

namespace GalroZo.Setup.Tests;

/// <summary>
/// Drives the real pages as a user would: it pumps the message loop until a page is done, clicks
/// their buttons, and closes each message box that a page shows, keeping its text.
/// </summary>
public static class Ui
{
    public static readonly List<string> Messages = new();

    private static readonly System.Windows.Forms.Timer MessageBoxCloser = StartCloser();

    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(owner)!;

    public static void Click(object owner, string button) => Field<Button>(owner, button).PerformClick();

    /// <summary>
    /// Waits for the wizard to open Next, as a user would, and clicks it.
    /// </summary>
    public static void Next(Form wizard)
    {
        var next = Field<Button>(wizard, "btnNext");
        PumpUntil(() => next.Enabled);
        next.PerformClick();
    }

    public static void PumpUntil(Func<bool> done, int seconds = 30)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < deadline)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }

        Assert.True(done(), "The page did not finish in time.");
    }

    private static System.Windows.Forms.Timer StartCloser()
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                Messages.Add(Field<string>(form, "msgbox_text"));
                form.Close();
            }
        };
        timer.Start();
        return timer;
    }

    public static void Touch() => GC.KeepAlive(MessageBoxCloser);
}
