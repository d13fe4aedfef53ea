// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android's
// AndroidPlatformServices, its ticker and its system resources): the services Xamarin.Forms asks
// the platform for, answered headless on the phone's main thread (Dispatcher).
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public sealed class PlatformServices : IPlatformServices
    {
        readonly Dispatcher _dispatcher;
        public PlatformServices(Dispatcher dispatcher) { _dispatcher = dispatcher; }

        public bool IsInvokeRequired => !_dispatcher.IsDispatcherThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => _dispatcher.Invoke(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => _dispatcher.StartTimer(interval, callback);
        public Ticker CreateTicker() => new HostTicker(_dispatcher);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public IIsolatedStorageFile GetUserStoreForApplication() => new NoStore();
        public Color GetNamedColor(string name) => Color.Default;
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            var sb = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        // Android's sizes in dp for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24,
            NamedSize.Subtitle => 16, _ => 14,
        };

        // No native views: sizes are estimates from the text length.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
            return new SizeRequest(new Size(Math.Max(40, text.Length * 9), 40));
        }

        public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] open " + uri);
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            Task.FromException<Stream>(new NotSupportedException("the stand-in phone loads no URLs"));
        public void QuitApplication() => throw new NotSupportedException("QuitApplication");
    }

    /// <summary>The animation ticker: a ~16 ms timer on the main thread, as Android's frame callback.</summary>
    sealed class HostTicker : Ticker
    {
        readonly Dispatcher _dispatcher;
        bool _on;
        public HostTicker(Dispatcher dispatcher) { _dispatcher = dispatcher; }

        protected override void EnableTimer()
        {
            if (_on) return;
            _on = true;
            _dispatcher.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (_on) SendSignals(); return _on; });
        }

        protected override void DisableTimer() => _on = false;
    }

    /// <summary>The platform's system resources (Device.Styles): none are needed headless.</summary>
    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Isolated storage for the image cache: empty, and what is written is dropped.</summary>
    sealed class NoStore : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(DateTimeOffset.MinValue);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new MemoryStream());
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new MemoryStream());
    }
}
