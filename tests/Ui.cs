using System.Reflection;
using BrinoNor.Conf;

// One collection, one test at a time: the screens share Mono's one WinForms context (see Ui.FecharDialogos,
// as xunit still moves on to another pool thread after an async test).
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, MaxParallelThreads = 1)]

namespace BrinoNor.Tests
{
    /// <summary>Helpers for tests that open screens: modal dialogs are answered so the run never blocks.</summary>
    public static class Ui
    {
        [ThreadStatic] private static System.Windows.Forms.Timer vigia;
        private static readonly HashSet<Form> deOutraThread = new();

        /// <summary>Caption and type of every modal dialog closed so far.</summary>
        public static readonly List<string> Fechados = new();

        /// <summary>The answer given to the next modal dialogs (a MessageBox returns it).</summary>
        public static DialogResult Resposta = DialogResult.Cancel;

        /// <summary>From now on, on this thread (xunit may run each class on another one), every modal dialog is answered with Resposta and closed,
        /// and the screens' awaits continue here.</summary>
        public static void FecharDialogos()
        {
            // Mono's WinForms context posts every await's continuation through one control, made on the thread of the first
            // form; after an async test xunit goes on on another pool thread, so the context gets a control of this thread.
            var ponte = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            if (ponte?.GetValue(null) is Control { InvokeRequired: true })
            {
                var aqui = new Control();
                aqui.CreateControl();
                ponte.SetValue(null, aqui);
            }
            // An Application.Exit from another thread (Principal refused by the licence server) stops this thread's timers: start it again.
            if (vigia != null) { vigia.Start(); return; }
            vigia = new System.Windows.Forms.Timer { Interval = 50 };
            vigia.Tick += (_, _) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A box the program shows from another thread is closed once, on that thread, as a click there
                    // would close it.
                    if (f.InvokeRequired && !deOutraThread.Add(f)) continue;
                    Fechados.Add(f.GetType().Name + ": " + f.Text);
                    var resposta = Resposta;
                    Action fechar = () => { f.DialogResult = resposta; f.Close(); };
                    if (f.InvokeRequired) f.BeginInvoke(fechar); else fechar();
                }
            };
            vigia.Start();
        }

        /// <summary>Settings and connection string as Program.Main builds them, on the MariaDB of .ci/run.</summary>
        public static void Conectar()
        {
            // The tests' own database, so a run never touches the program's (BRINONOR_TESTES_BANCO names another).
            Config.ConfigSistema = new ConfigSistema { Host = "127.0.0.1", DataBase = Environment.GetEnvironmentVariable("BRINONOR_TESTES_BANCO") ?? "brinonor_testes" };
            MySql.ender_mysql = $"Server = {Config.ConfigSistema.Host};User id = {Config.ConfigSistema.Usuario};{SenhaBanco.ParteConexao}" +
                $"Port = {Config.ConfigSistema.Porta};Database = {Config.ConfigSistema.DataBase};Allow User Variables=true;";
            MySql.Conexão = true;
        }

        /// <summary>Runs abrir; once the modal T it opens is loaded and idle, does what the user does in it (acao), closes it and returns it;
        /// other modal boxes get Resposta.</summary>
        public static T NoModal<T>(Action abrir, Action<T> acao = null) where T : Form
        {
            T achado = null;
            vigia.Stop();
            using var t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += (_, _) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f is not T).ToList())
                { Fechados.Add(f.GetType().Name + ": " + f.Text); f.DialogResult = Resposta; f.Close(); }
            };
            // Application.Idle comes from the dialog's own loop, not from a DoEvents inside its Load.
            EventHandler ocioso = (_, _) =>
            {
                if (achado == null && Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal) is T x) { achado = x; acao?.Invoke(x); x.Close(); }
            };
            t.Start();
            Application.Idle += ocioso;
            try { abrir(); } finally { Application.Idle -= ocioso; vigia.Start(); }
            return achado;
        }

        /// <summary>Posts a window message to c, as the X display delivers a key press or a mouse button to the program.</summary>
        public static void Postar(Control c, int msg, IntPtr w, IntPtr l)
        {
            var xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            var tipo = xplat.Assembly.GetType("System.Windows.Forms.Msg");
            xplat.GetMethod("PostMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), tipo, typeof(IntPtr), typeof(IntPtr) }, null)!
                .Invoke(null, new object[] { c.Handle, Enum.ToObject(tipo, msg), w, l });
        }

        /// <summary>A key pressed in c.</summary>
        public static void Tecla(Control c, Keys k) => Postar(c, 0x100, (IntPtr)k, IntPtr.Zero);

        /// <summary>A left click at p, in c's coordinates.</summary>
        public static void Clique(Control c, Point p)
        {
            Postar(c, 0x201, (IntPtr)1, (IntPtr)(p.Y << 16 | p.X));
            Postar(c, 0x202, IntPtr.Zero, (IntPtr)(p.Y << 16 | p.X));
        }

        /// <summary>A right click at p, in c's coordinates.</summary>
        public static void CliqueDireito(Control c, Point p)
        {
            Postar(c, 0x204, (IntPtr)2, (IntPtr)(p.Y << 16 | p.X));
            Postar(c, 0x205, IntPtr.Zero, (IntPtr)(p.Y << 16 | p.X));
        }

        /// <summary>Runs the message loop for a while, so timers and BeginInvoke calls run.</summary>
        public static void Esperar(int ms)
        {
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < fim) { Application.DoEvents(); Thread.Sleep(10); }
        }
    }
}
