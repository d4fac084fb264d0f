// Stand-in for the phone's Xamarin.Forms platform: the main loop that app code runs on, the
// platform services and the system resources that Xamarin.Forms 5 asks for. No renderer: pages
// are drawn as text by the console head (Head.cs).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GiveMeFive.Phone
{
    /// <summary>
    /// The phone's main loop: BeginInvokeOnMainThread and the SynchronizationContext both post to
    /// it, and whoever runs it (the head, a test) runs the posted actions one at a time.
    /// </summary>
    public static class MainLoop
    {
        static readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        static readonly LoopContext _Context = new LoopContext();

        [ThreadStatic]
        static bool _OnLoop;

        public static bool OnLoop => _OnLoop;

        public static void Post(Action action)
        {
            _Queue.Add(action);
        }

        /// <summary>
        /// Runs posted actions on this thread until done() holds (checked after each one); false
        /// when the time runs out first.
        /// </summary>
        public static bool RunUntil(Func<bool> done, TimeSpan timeout, Action afterEach = null)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_Context);
            _OnLoop = true;
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                while (!done())
                {
                    TimeSpan left = timeout - clock.Elapsed;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Action action;
                    if (_Queue.TryTake(out action, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50)))
                    {
                        action();
                        afterEach?.Invoke();
                    }
                }
                return true;
            }
            finally
            {
                _OnLoop = false;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                _Queue.Add(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_OnLoop)
                {
                    d(state);
                    return;
                }
                var done = new ManualResetEventSlim();
                _Queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    /// <summary>
    /// What Xamarin.Forms asks of the platform. Members that nothing here reaches throw.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        static bool _Ready;

        /// <summary>
        /// Puts the stand-in in place; call once before App is created.
        /// </summary>
        public static void Init()
        {
            if (_Ready)
                return;
            _Ready = true;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public bool IsInvokeRequired => !MainLoop.OnLoop;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Post(action);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 17;
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }

    /// <summary>
    /// The phone's system resources: none.
    /// </summary>
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
