using System.Reflection;

namespace GalroZo.Tests;

/// <summary>
/// Drives the real pages as a user would: it pumps the message loop until a page is done, clicks
/// their buttons, and closes each message box that a page shows, keeping its text.
/// </summary>
public static class Ui
{
    public static readonly List<string> Messages = new();

    /// <summary>
    /// Called on each tick with every other open form, such as a dialog that a screen shows.
    /// </summary>
    public static Action<Form>? OnForm;

    private static readonly System.Windows.Forms.Timer MessageBoxCloser = StartCloser();

    /// <summary>
    /// When each dialog was first seen open; one left unanswered for 30 seconds is closed, so a
    /// failing test ends instead of waiting on it for ever.
    /// </summary>
    private static readonly Dictionary<Form, DateTime> Dialogs = new();

    public static T Field<T>(object owner, string name)
    {
        var type = owner.GetType();
        while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType!;
        }

        return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(owner)!;
    }

    /// <summary>
    /// Answers an open or save file dialog with a file, as a user who types its path does.
    /// </summary>
    public static void AnswerFileDialog(Form form, string file)
    {
        if (form.GetType().Name != "DialogForm" || Field<object>(form, "owner") is not FileDialog dialog)
        {
            return;
        }

        Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
        Field<Button>(dialog, "openSaveButton").PerformClick();
    }

    /// <summary>
    /// Clicks a button once the screen has enabled it, as a user would wait to.
    /// </summary>
    public static void Click(object owner, string button)
    {
        var target = Field<Button>(owner, button);
        PumpUntil(() => target.Enabled);
        target.PerformClick();
    }

    public static object? Call(object owner, string method, params object?[] args)
    {
        var type = owner.GetType();
        while (type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType!;
        }

        return type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(owner, args);
    }

    /// <summary>
    /// Runs a grid's cell handler for the named column of a row, as a click on that cell does.
    /// </summary>
    public static void ClickCell(object owner, string grid, string handler, string column, int row = 0)
    {
        var view = Field<DataGridView>(owner, grid);
        Call(owner, handler, view, new DataGridViewCellEventArgs(view.Columns[column].Index, row));
    }

    /// <summary>
    /// Shows a screen in a form of its own, as the main window does.
    /// </summary>
    public static Form Host(Control screen)
    {
        var form = new Form { ClientSize = new Size(1200, 800) };
        screen.Dock = DockStyle.Fill;
        form.Controls.Add(screen);
        form.Show();
        return form;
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
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Field<string>(form, "msgbox_text"));
                    form.Close();
                }
                else
                {
                    OnForm?.Invoke(form);
                    if (form.Modal && DateTime.UtcNow - (Dialogs.TryGetValue(form, out var seen) ? seen : Dialogs[form] = DateTime.UtcNow) > TimeSpan.FromSeconds(30))
                    {
                        form.Close();
                    }
                }
            }
        };
        timer.Start();
        return timer;
    }

    public static void Touch() => GC.KeepAlive(MessageBoxCloser);
}
