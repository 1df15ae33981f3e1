// Stand-in for the Mac window: a text screen. After launch and after each input line it prints the
// top page (modal first): its title, every visible text in tree order, and a number before each
// button, image button, entry, check box, list item and element with a tap or pointer gesture.
// Input: "N" taps, toggles or selects N; "N text" types into entry N; an empty line prints again;
// a pending question (alert, folder choice) takes the next line; "q" or end of input quits.
using System.Reflection;

namespace MacHost;

public static class Screen
{
    static volatile bool quit;
    static bool running;
    static TaskCompletionSource<string?>? pending;
    static string? pendingQuestion;
    static readonly List<Action<string>> actions = [];
    static readonly HashSet<View> hovered = [];

    public static void Quit() => quit = true;

    /// <summary>Asks the user (the question shows again under the page); the next input line
    /// answers. Outside the screen's loop (a test's own calls) the line is read at once.</summary>
    public static Task<string?> AskAsync(string question)
    {
        Console.WriteLine(question);
        if (!running)
            return Task.FromResult(Console.In.ReadLine());
        var answer = new TaskCompletionSource<string?>();
        pendingQuestion = question;
        pending = answer;
        return answer.Task;
    }

    internal static void Run()
    {
        running = true;
        quit = false;
        try
        {
            while (!quit)
            {
                Thread.Sleep(300);
                Print();
                if (pending != null)
                    Console.WriteLine(pendingQuestion);
                var line = Console.In.ReadLine();
                if (line == null)
                    break;
                var question = Interlocked.Exchange(ref pending, null);
                if (question != null)
                    question.SetResult(line);
                else if (line.Trim() == "q")
                    break;
                else
                    Act(line.Trim());
            }
        }
        finally
        {
            running = false;
        }
    }

    static void Act(string line)
    {
        var parts = line.Split(' ', 2);
        if (!int.TryParse(parts[0], out var number) || number < 1 || number > actions.Count)
        {
            if (line.Length > 0)
                Console.WriteLine($"No item {parts[0]}");
            return;
        }
        try
        {
            actions[number - 1](parts.Length > 1 ? parts[1] : "");
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error: {e.Message}");
        }
    }

    static void Print()
    {
        var window = Application.Current?.Windows.FirstOrDefault();
        if (window?.Page == null)
            return;
        var page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (page is NavigationPage navigation)
            page = navigation.CurrentPage;
        actions.Clear();
        Console.WriteLine();
        Console.WriteLine($"=== {page.Title} ===");
        Walk(page);
    }

    static void Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        switch (element)
        {
            case Button button:
                Add($"{button.Text}", _ => ((IButton)button).Clicked());
                break;
            case ImageButton imageButton:
                Add($"<{(imageButton.Source as FileImageSource)?.File}>", _ => ((IButton)imageButton).Clicked());
                break;
            case Entry entry:
                Add($"entry: {entry.Text} ({entry.Placeholder})", text => entry.Text = text);
                break;
            case CheckBox checkBox:
                Add($"[{(checkBox.IsChecked ? "x" : " ")}]", _ =>
                {
                    checkBox.IsChecked = !checkBox.IsChecked;
                    SendTaps(checkBox);
                });
                return;
            case Label label when !HasTap(label):
                var text = label.Text ?? label.FormattedText?.ToString();
                if (!string.IsNullOrEmpty(text))
                    Console.WriteLine(text);
                break;
            case ListView list:
                foreach (var item in list.ItemsSource ?? Array.Empty<object>())
                    Add($"{item}", _ => list.SelectedItem = item);
                return;
        }
        if (element is View view)
        {
            if (HasTap(view))
                Add(view is Label tapLabel ? $"{tapLabel.Text ?? tapLabel.FormattedText?.ToString()}" : "(tap)", _ => SendTaps(view));
            if (view.GestureRecognizers.OfType<PointerGestureRecognizer>().Any())
                Add(hovered.Contains(view) ? "(pointer away)" : "(pointer over)", _ => Hover(view));
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            if (child is Element childElement)
                Walk(childElement);
    }

    static void Add(string text, Action<string> action)
    {
        actions.Add(action);
        Console.WriteLine($"[{actions.Count}] {text}");
    }

    static bool HasTap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static void SendTaps(View view)
    {
        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            Send(tap, "SendTapped", view);
    }

    static void Hover(View view)
    {
        var entered = hovered.Add(view);
        if (!entered)
            hovered.Remove(view);
        foreach (var pointer in view.GestureRecognizers.OfType<PointerGestureRecognizer>().ToList())
            Send(pointer, entered ? "SendPointerEntered" : "SendPointerExited", view);
    }

    // The platform reaches gestures through internal entry points; so does this screen.
    static void Send(object recognizer, string name, View view)
    {
        var method = recognizer.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!;
        var args = method.GetParameters().Select((p, i) => i == 0 ? view : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        method.Invoke(recognizer, args);
    }
}
