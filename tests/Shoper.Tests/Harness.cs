/*
 * Runs the program as its start command does, once per test: a fresh game-server stand-in on a
 * free loopback port, and Shoper.exe's Main in an AppDomain of its own (the program keeps its
 * session and settings in statics, so each run needs its own), pointed at that server.
 * AppDriver lives in the program's domain and reads or drives the window on its own thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MimeTec.Shoper.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MimeTec.Shoper.Tests
{
    public sealed class Game : IDisposable
    {
        public const string Uid = "10001";
        public const string Session = "stub-session-10001";
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static Game()
        {
            // Under the test host, Application.StartupPath would be the host's folder: make it
            // Shoper.exe's, where its Configs, Samples and settings file are.
            mono_runtime_set_main_args(1, new[] { Path.Combine(Bin, "Shoper.exe") });
        }

        public readonly GameServer Server;
        public readonly AppDriver App;
        readonly AppDomain domain;
        readonly int port;

        public Game()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Server = new GameServer(Path.Combine(Bin, "seed.json"), Path.Combine(Bin, "Configs"));
            Server.Start(port);
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Bin;
            setup.ConfigurationFile = Path.Combine(Bin, "Shoper.exe.config");
            domain = AppDomain.CreateDomain("Shoper" + port, null, setup);
            App = (AppDriver)domain.CreateInstanceAndUnwrap(typeof(AppDriver).Assembly.FullName, typeof(AppDriver).FullName);
            string url = "http://127.0.0.1:" + port + "/";
            App.SetStatic("GameVars", "bridgeUrl", url + "bridge");
            App.SetStatic("GameVars", "bridgeUrl2", url + "bridge2");
            App.SetStatic("GameVars", "adUrl", url + "ad");
            // Only what a test switches on runs.
            foreach (string name in new[] { "AutoScan", "RushBuy", "Delight", "Missions", "Orders", "BuildNewShop", "DeliveryUpgrade", "ScanPart" })
                App.SetStatic("UserConfig", name, false);
            App.SetStatic("UserConfig", "LoginType", 1);
            App.SetStatic("UserConfig", "RefreshShop", 3600);
        }

        /// <summary>
        /// Runs Main with the launcher's command line and waits for the account to load.
        /// </summary>
        public Game Start()
        {
            App.Start(Uid, Session);
            WaitFor(() => App.Enabled("tool"), "the toolbar to be enabled");
            return this;
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("waited " + seconds + " s for " + what);
                Thread.Sleep(200);
            }
        }

        public void WaitLog(string text, int seconds = 60)
        {
            WaitFor(() => App.Log().Contains(text), "log: " + text + "\n--- log ---\n" + App.Log(), seconds);
        }

        /// <summary>
        /// Ends the program, its windows and every thread it started (unloading its domain), and
        /// then the server.
        /// </summary>
        public void Dispose()
        {
            App.End();
            // Mono's unload can wait for ever on a thread caught in its web client; such a thread
            // is stuck for good, so the test does not wait for it.
            Thread unload = new Thread(delegate()
            {
                try
                {
                    AppDomain.Unload(domain);
                }
                catch (CannotUnloadAppDomainException)
                {
                }
            });
            unload.IsBackground = true;
            unload.Start();
            unload.Join(20000);
            Server.Stop();
        }
    }

    /// <summary>
    /// Created in the program's AppDomain; every member runs there.
    /// </summary>
    public sealed class AppDriver : MarshalByRefObject
    {
        static readonly Assembly Shoper = typeof(MimeTec.Shoper.Shop).Assembly;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void SetStatic(string type, string field, object value)
        {
            Shoper.GetType("MimeTec.Shoper." + type).GetField(field).SetValue(null, value);
        }

        public object GetStatic(string type, string field)
        {
            object value = Shoper.GetType("MimeTec.Shoper." + type).GetField(field).GetValue(null);
            return value is ValueType || value is string ? value : value.ToString();
        }

        static Form Main
        {
            get { return (Form)Shoper.GetType("MimeTec.Shoper.Program").GetField("MainForm").GetValue(null); }
        }

        Thread ui;

        public void Start(params string[] args)
        {
            ui = new Thread(delegate() { Shoper.EntryPoint.Invoke(null, new object[] { args }); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Game.WaitFor(() => Main != null && Main.IsHandleCreated, "the main window");
        }

        /// <summary>
        /// Takes the program's windows off the display and ends its order, scan and refresh loops,
        /// without the exit button's steps, while the window's thread still serves their last
        /// Invoke (an order thread that logged its abort would wait on it); unloading the domain ends
        /// the rest.
        /// The windows are hidden, not disposed: disposing takes the form's lock, which a serving
        /// thread holds while it waits for the window's thread.
        /// </summary>
        public void End()
        {
            if (ui != null && ui.IsAlive && Main.IsHandleCreated)
                Main.BeginInvoke(new MethodInvoker(delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        f.Hide();
                    List<Thread> threads = ((Dictionary<int, Thread>)Field("frmMain", "makeOrderThreads")).Values.ToList();
                    threads.Add((Thread)Field("frmMain", "ScanThread"));
                    threads.Add((Thread)Field("frmMain", "RefreshThread"));
                    threads.RemoveAll(t => t == null);
                    foreach (Thread t in threads)
                        t.Abort();
                    DateTime end = DateTime.Now.AddSeconds(10);
                    do
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    while (threads.Any(t => t.IsAlive) && DateTime.Now < end);
                })).AsyncWaitHandle.WaitOne(15000);
        }

        /// <summary>
        /// Whether Main has returned, the program's end.
        /// </summary>
        public bool Ended
        {
            get { return !ui.IsAlive; }
        }

        /// <summary>
        /// Runs f on the window's thread.
        /// </summary>
        static T OnUi<T>(Func<T> f)
        {
            return (T)Main.Invoke(f);
        }

        /// <summary>
        /// An open window of the program by its type name, null when none is open.
        /// </summary>
        static Form Find(string form)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == form);
        }

        static object Field(string form, string name)
        {
            Form f = form == "frmMain" ? Main : Find(form);
            return name == null ? f : f.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(f);
        }

        public bool IsOpen(string form)
        {
            return OnUi(() => Find(form) != null);
        }

        /// <summary>
        /// A property of a window's field (of the window itself when field is null).
        /// </summary>
        public object Get(string form, string field, string property)
        {
            return OnUi(() => { object o = Field(form, field); return o.GetType().GetProperty(property).GetValue(o, null); });
        }

        public void Set(string form, string field, string property, object value)
        {
            OnUi(() => { object o = Field(form, field); o.GetType().GetProperty(property).SetValue(o, value, null); return 0; });
        }

        public void Close(string form)
        {
            OnUi(() => { Find(form).Close(); return 0; });
        }

        /// <summary>
        /// The text of the message box the program shows, null while none is open.
        /// </summary>
        public string Alert()
        {
            return OnUi(() => Find("MessageBoxForm") == null ? null : (string)Field("MessageBoxForm", "msgbox_text"));
        }

        public string Text(string control)
        {
            return (string)Get("frmMain", control, "Text");
        }

        public bool Enabled(string control)
        {
            return (bool)Get("frmMain", control, "Enabled");
        }

        public string Log()
        {
            return Text("txtLog");
        }

        /// <summary>
        /// A list view's rows, each as its cells joined by '|'.
        /// </summary>
        public string[] Rows(string listView, string form = "frmMain")
        {
            return OnUi(() => ((ListView)Field(form, listView)).Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
        }

        /// <summary>
        /// Clicks a button, or a toolbar button as the mouse does (Mono's PerformClick does not
        /// reach the toolbar's ItemClicked); a dialog it opens does not block the caller.
        /// </summary>
        public void Click(string item, string form = "frmMain")
        {
            Main.BeginInvoke(new MethodInvoker(delegate
            {
                object o = Field(form, item);
                ToolStripItem i = o as ToolStripItem;
                if (i != null)
                    typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(i.Owner, new object[] { new ToolStripItemClickedEventArgs(i) });
                else
                    ((Button)o).PerformClick();
            }));
        }

        /// <summary>
        /// Calls one of frmMain's methods on the calling thread, as its background threads do.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            return Main.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Main, args);
        }

        /// <summary>
        /// Calls one of frmMain's methods on the window's thread, as the window's events do.
        /// </summary>
        public object CallOnUi(string method, params object[] args)
        {
            return OnUi(() => Call(method, args));
        }

        /// <summary>
        /// A key pressed in one of the settings dialog's boxes.
        /// </summary>
        public void PressKey(string box, Keys keys)
        {
            OnUi(() =>
            {
                Form f = Find("frmSet");
                f.GetType().GetMethod(box + "_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { Field("frmSet", box), new KeyEventArgs(keys) });
                return 0;
            });
        }

        /// <summary>
        /// The registered hotkey's WM_HOTKEY message reaching the window.
        /// </summary>
        public void HotKey()
        {
            OnUi(() =>
            {
                object[] m = { Message.Create(Main.Handle, 0x0312, (IntPtr)99885, IntPtr.Zero) };
                typeof(Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Main, m);
                return 0;
            });
        }

        /// <summary>
        /// Call with one argument given as JSON, parsed as the program parses its replies.
        /// </summary>
        public void CallJson(string method, string json)
        {
            Call(method, FluorineFx.Json.JavaScriptConvert.DeserializeObject(json));
        }
    }
}
