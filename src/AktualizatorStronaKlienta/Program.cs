/*
 * Configures log4net from a file beside the executable, logs the arguments with secrets masked,
 * and parses them into Opcje. Given a client number, it fetches that client's JSON over FTP,
 * deserializes it into a Klient and stores it on the static IocWorkflow with the connection
 * string, password and raw arguments. The lowercased action name then picks one IocWorkflow step.
 * Without a client number, or with an unknown action, nothing runs.
 */
using AktualizatorStronaKlientaLib;
using CommandLine;
using GlobalHelper;
using KryptografiaNS;
using log4net;
using Modele;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace AktualizatorStronaKlienta
{
    static class Program
    {
        private static ILog logger = null;
        
        [STAThread]
        static void Main(string[] args)
        {
            var basedir = AppDomain.CurrentDomain.BaseDirectory;

            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(basedir + "AktualizatorStronaKlienta.config"));
            logger = LogManager.GetLogger(typeof(Program));

            RunWithParams(args);
        }

        private static void RunWithParams(string[] args)
        {
            if(logger != null) logger.Fatal("Atrybuty " + String.Join(",", UkryjHasla(args)));

            Opcje argsOpcje = new Opcje();

            // The returned parse result is ignored, so what follows depends only on which
            // properties were filled in argsOpcje.
            Parser.Default.ParseArguments(() => argsOpcje, args);

            if (argsOpcje.klient != null)
            {
                // The -k value must be an integer string or int.Parse throws; the FTP user and
                // password pass through SzyfrujDeszyfruj with false before the download.
                var klientJson = FTPM.FtpWebRequestPobierzKlienta(int.Parse(argsOpcje.klient), argsOpcje.ftpServer, KryptografiaNS.Kryptografia.SzyfrujDeszyfruj(argsOpcje.ftpUser, false), KryptografiaNS.Kryptografia.SzyfrujDeszyfruj(argsOpcje.ftpPass, false));
                IocWorkflow.Klient = DeserializujKlienta(klientJson);
                IocWorkflow.ConnectionString = argsOpcje.connectionString;
                IocWorkflow.Haslo = argsOpcje.haslo;
                // A fresh dictionary replaces whatever the JSON supplied, and the unmasked
                // argument array is stored under the key "args".
                IocWorkflow.Klient.WorkflowDictionary = new Dictionary<string, object>();
                ((Dictionary<string, object>)IocWorkflow.Klient.WorkflowDictionary).Add("args", args);

                // akcja must be present whenever klient is, or ToLower throws; lowercasing makes
                // matching case-insensitive, so -a DokonczSymulacja selects
                // SymulacjaProcessDokoncz.
                switch (argsOpcje.akcja.ToLower())
                {
                    case "przygotowanie":
                        IocWorkflow.WykonajPrzygotowanieDoAktualizacji(args);
                        break;
                    case "aktualizuj":
                        IocWorkflow.WykonajAktualizacje();
                        break;
                    case "dokoncz":
                        IocWorkflow.DokonczProcess();
                        break;
                    case "symulacja":
                        IocWorkflow.SymulacjaProcess();
                        break;
                    case "dokonczsymulacja":
                        IocWorkflow.SymulacjaProcessDokoncz();
                        break;
                    case "dokonczprzygotowanie":
                        IocWorkflow.PrzygotowanieProcessDokoncz();
                        break;
                    case "aktualizacjaaktualizatora":
                        IocWorkflow.WykonajAktualizacjeAktualizatora();
                        break;
                    case "kasujlogi":
                        IocWorkflow.KasujLogi();
                        break;
                    // Unrecognized actions end the run silently, with no log entry.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Works on a clone, so the args array later stored in WorkflowDictionary keeps the real
        /// values.
        /// </summary>
        private static string[] UkryjHasla(string[] args)
        {
            var wynik = (string[])args.Clone();
            for (int i = 0; i < wynik.Length; i++)
            {
                string arg = wynik[i] ?? string.Empty;
                bool samaFlaga = arg == "-h" || arg == "-p" || arg == "-c" || arg == "--haslo" || arg == "--ftpPass" || arg == "--connectionString";
                // A bare flag masks the next element and skips it, e.g. -p secret becomes -p ***;
                // a trailing bare flag masks nothing. An argument that only starts with a listed
                // prefix keeps its first two characters, so -psecret becomes -p*** and --haslo=x
                // becomes --***.
                if (samaFlaga && i + 1 < wynik.Length)
                    wynik[++i] = "***";
                else if (!samaFlaga && (arg.StartsWith("-h") || arg.StartsWith("-p") || arg.StartsWith("-c") || arg.StartsWith("--haslo") || arg.StartsWith("--ftpPass") || arg.StartsWith("--connectionString")))
                    wynik[i] = arg.Substring(0, 2) + "***";
            }
            return wynik;
        }

        private static Klient DeserializujKlienta(string klient)
        {
            // Malformed JSON makes DeserializeObject throw; a JSON null yields null, which then
            // fails when WorkflowDictionary is set.
            return JsonConvert.DeserializeObject<Klient>(klient);
        }


    }
}
