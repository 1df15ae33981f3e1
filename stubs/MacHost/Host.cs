// Stand-in for MAUI's Mac Catalyst platform layer: a dispatcher, small handlers for the Application,
// the Window and each NavigationPage, the alert service, and Launcher, Email and WebAuthenticator.
// Nothing here draws; the text screen (Screen.cs) shows the pages.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace MacHost;

public static class Host
{
    public static void Launch(Func<MauiApp> createMauiApp)
    {
        DispatcherProvider.SetCurrent(new HostDispatcherProvider());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new HostFontSizes());
        SetDefault(typeof(Launcher), new HostLauncher());
        SetDefault(typeof(Email), new HostEmail());
        SetDefault(typeof(WebAuthenticator), new HostWebAuthenticator());

        var mauiApp = createMauiApp();
        var context = new MauiContext(new HostServices(mauiApp.Services));
        var app = mauiApp.Services.GetRequiredService<IApplication>();
        Attach(app, context, new CommandMapper<IElement, IElementHandler> { ["Terminate"] = (_, _, _) => Screen.Quit() });
        var window = (Window)app.CreateWindow(new ActivationState(context));
        Attach(window, context, null);
        window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
                AttachPage(window.Page!, context);
        };
        AttachPage(window.Page!, context);
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
    }

    // The platform sets these defaults through an internal SetDefault; so does this host.
    static void SetDefault(Type type, object implementation) =>
        type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);

    static void AttachPage(Page page, IMauiContext context)
    {
        if (page is NavigationPage && page.Handler == null)
            Attach(page, context, new CommandMapper<IElement, IElementHandler>
            {
                [nameof(IStackNavigation.RequestNavigation)] = (_, view, request) =>
                    ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request!).NavigationStack),
            });
    }

    static void Attach(IElement element, IMauiContext context, CommandMapper? commands)
    {
        IElementHandler handler = element is IView ? new ViewStub(commands) : new ElementStub(commands);
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    class ElementStub(CommandMapper? commands) : ElementHandler<IElement, object>(new PropertyMapper<IElement, ElementStub>(), commands)
    {
        protected override object CreatePlatformElement() => new();
    }

    class ViewStub(CommandMapper? commands) : ViewHandler<IView, object>(new PropertyMapper<IView, ViewStub>(), commands)
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>The app's services, plus the alert that MAUI asks the window's services for.</summary>
    class HostServices(IServiceProvider inner) : IServiceProvider, IKeyedServiceProvider
    {
        const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
        readonly Func<Page, AlertArguments, Task<bool>> alert = async (_, a) =>
        {
            var question = a.Accept == null
                ? $"? {a.Title}: {a.Message} [{a.Cancel}]"
                : $"? {a.Title}: {a.Message} [y] {a.Accept} / [n] {a.Cancel}";
            var answer = (await Screen.AskAsync(question))?.Trim().ToLowerInvariant();
            var accepted = a.Accept != null && (answer == "y" || answer == "yes" || answer == "1");
            a.SetResult(accepted);
            return accepted;
        };

        public object? GetService(Type serviceType) => inner.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            AlertKey.Equals(serviceKey) && serviceType.IsInstanceOfType(alert) ? alert : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for {serviceKey}");
    }

    /// <summary>Runs dispatched work at once on the calling thread; delays and timers use the thread pool.</summary>
    class HostDispatcherProvider : IDispatcherProvider, IDispatcher
    {
        public IDispatcher? GetForCurrentThread() => this;
        /// <summary>
        /// No thread ever needs to dispatch here, unlike MAUI, where a dispatcher requires
        /// dispatching from threads other than its own UI thread.
        /// </summary>
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => new HostTimer();
    }

    class HostTimer : IDispatcherTimer
    {
        Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start() => timer ??= new Timer(_ =>
        {
            if (!IsRepeating)
                Stop();
            // Tick is raised on a thread-pool thread, unlike MAUI's dispatcher timer, which raises
            // it on the dispatcher's thread; handlers such as the dashboard's USB check therefore
            // run off any UI thread here.
            Tick?.Invoke(this, EventArgs.Empty);
        }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>The point sizes of the named font sizes (Title, Caption ...) that the XAML uses.</summary>
    class HostFontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Large => 20,
            NamedSize.Title => 24,
            _ => 16,
        };
    }

    /// <summary>Prints what it would open in the browser.</summary>
    class HostLauncher : ILauncher
    {
        /// <summary>
        /// Answers true for any address, unlike MAUI's Launcher, which asks the system whether
        /// something can open it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            Console.WriteLine($"Launcher: open {uri}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File!.FullPath));
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    /// <summary>Prints the message that the mail program would get.</summary>
    class HostEmail : IEmail
    {
        /// <summary>
        /// Always true here; MAUI's Email reports whether the device can compose mail.
        /// </summary>
        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage? message)
        {
            Console.WriteLine($"Email: to {string.Join(", ", message?.To ?? [])}\nSubject: {message?.Subject}\n{message?.Body}");
            return Task.CompletedTask;
        }
    }

    /// <summary>Follows the authorize address's redirects on this machine until the callback, and
    /// hands back what the callback address carries (the access token).</summary>
    class HostWebAuthenticator : IWebAuthenticator
    {
        public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options) => AuthenticateAsync(options, CancellationToken.None);

        public async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken cancellationToken)
        {
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var url = options.Url!;
            for (var hops = 0; hops < 10; hops++)
            {
                if (!url.IsLoopback)
                    throw new InvalidOperationException($"The sign-in stand-in only follows addresses on this machine, not {url.Host}");
                using var response = await http.GetAsync(url, cancellationToken);
                var next = response.Headers.Location ?? throw new InvalidOperationException($"Sign-in stopped at {url}: {(int)response.StatusCode}");
                url = next.IsAbsoluteUri ? next : new Uri(url, next);
                if (url.ToString().StartsWith(options.CallbackUrl!.ToString(), StringComparison.OrdinalIgnoreCase))
                    return new WebAuthenticatorResult(url);
            }
            throw new InvalidOperationException("Too many redirects during sign-in");
        }
    }
}
