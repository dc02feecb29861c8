/*
 * Entry point that loads referenced assemblies from embedded resources, configures NLog from an
 * embedded config and allows only one running instance before building and running the WPF
 * application. Main does this in order: registers the assembly resolver, sets up logging, then
 * claims a named semaphore. Only the first instance, the one that creates the semaphore, goes on
 * to run. On startup the UI dispatcher is handed to Livet, and a handler is installed that logs
 * any unhandled exception and ends the process with exit code 1. The main window is then opened
 * through WindowService.
 */
using VALVODEX.SdCardTool.ViewModels;
using VALVODEX.SdCardTool.Views;
using Livet;
using NLog;
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Threading;

namespace VALVODEX.SdCardTool
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in InitializeNLog once the embedded configuration has been applied, and shared
        /// by the startup and unhandled-exception handlers.
        /// </summary>
        private static Logger Logger;

        [STAThread]
        public static void Main()
        {
            // Assemblyのリソース解決の為に登録
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;

            // NLog types are touched only inside InitializeNLog, which runs after the resolver is
            // registered, so a referenced assembly served from resources can already be found at
            // that point.
            InitializeNLog();

            bool createdNew;
            // The semaphore is named, with an initial and maximum count of 1; createdNew is false
            // when another process already holds a semaphore of that name, and that is the
            // single-instance check. The using block keeps the handle open for the whole of Run,
            // so the name stays claimed until the app exits.
            using (Semaphore semaphore = new Semaphore(1, 1, nameof(SdCardTool), out createdNew))
            {
                if (!createdNew)
                {
                    MessageBox.Show("すでに起動しています", nameof(SdCardTool), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                var application = new App();
                application.InitializeComponent();
                // Run blocks until the application shuts down.
                application.Run();
            }
        }

        private static void InitializeNLog()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Manifest resource names carry a namespace and folder prefix, so the config is
            // matched by a case-insensitive suffix, and the first match wins.
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(x => x.EndsWith("NLog.config", StringComparison.OrdinalIgnoreCase));

            if (resourceName != null)
            {
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var xmlReader = XmlReader.Create(stream))
                {
                    // The config comes from a stream, so there is no file name; the third argument
                    // tells NLog to ignore configuration errors instead of throwing.
                    NLog.LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration(xmlReader, null, true);
                }
                Logger = NLog.LogManager.GetCurrentClassLogger();
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Logger.Info("-------- start aplication --------\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n");
            Logger.Info("設定ツールの起動を開始します…");

            // Livet's DispatcherHelper needs the UI dispatcher before any view model marshals work
            // to the UI thread.
            DispatcherHelper.UIDispatcher = Dispatcher;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // WindowService.New shows the window and records it as the current main window and
            // view.
            WindowService.Current.New(new MainWindowViewModel(), typeof(MainWindow));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            Logger.Error(ex, $"ハンドルされていないエラーが発生しました。\n{ex}");

            MessageBox.Show("不明なエラーが発生しました。アプリケーションを終了します。再起動してください。", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            System.Environment.Exit(1);
        }

        /// <summary>
        /// Returning null lets normal resolution fail as usual. A satellite request such as
        /// "Foo.resources, Culture=ja" looks up "ja\Foo.resources.dll", while a culture-neutral
        /// "Foo" looks up "Foo.dll". The lookup needs an exact match on the manifest resource name.
        /// </summary>
        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            // 参照アセンブリ名
            AssemblyName assemblyName = new AssemblyName(args.Name);
            string dllName = assemblyName.Name + ".dll";

            if (!assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture))
            {
                dllName = String.Format(@"{0}\{1}", assemblyName.CultureInfo, dllName);
            }

            using (Stream stream = thisAssembly.GetManifestResourceStream(dllName))
            {
                if (stream == null) return null;

                byte[] assemblyData = new byte[stream.Length];
                stream.Read(assemblyData, 0, assemblyData.Length);
                return Assembly.Load(assemblyData);
            }
        }
    }
}
