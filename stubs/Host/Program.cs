// Stand-in for the phone itself: starts the app (CashMobile.App) on the stand-in platform and lets
// a person use it from the console: the screen is printed after each change, commands are read
// from standard input.
using System;
using System.Linq;

namespace Host
{
    /// <summary>
    /// Unlike a real phone, which is driven by touch, each console line is one action: its first
    /// word picks the Phone call, the rest splits into a name and text, and an action after which
    /// nothing was printed is reported as (no change).
    /// </summary>
    public static class Program
    {
        const string Help = "commands: tap NAME|TEXT | type NAME TEXT | enter NAME TEXT (type + Completed) | pick NAME INDEX|TEXT"
            + " | select NAME INDEX | set NAME on|off|VALUE | answer [TEXT] | back | show | quit";

        public static int Main(string[] args)
        {
            int wifi = 4;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--wifi" && i + 1 < args.Length && int.TryParse(args[++i], out var n)) wifi = n;
                else { Console.Error.WriteLine("usage: Host [--wifi N]"); return 2; }

            int printed = 0;
            var phone = new Phone { WifiStrength = wifi, Output = s => { printed++; Console.WriteLine(s); } };
            Console.WriteLine(Help);
            try { phone.Start(() => new CashMobile.App()); }
            catch (Exception e) { Console.Error.WriteLine("[error] the app did not start: " + e); return 1; }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                string rest = words.Length > 1 ? words[1] : null;
                var nameText = (rest ?? "").Split(' ', 2);
                string name = nameText[0], text = nameText.Length > 1 ? nameText[1] : "";
                int before = printed;
                try
                {
                    switch (words[0])
                    {
                        case "tap": phone.Tap(rest ?? ""); break;
                        case "type": phone.Type(name, text); break;
                        case "enter": phone.Type(name, text, complete: true); break;
                        case "pick": phone.Pick(name, text); break;
                        case "select": phone.Select(name, int.TryParse(text, out var row) ? row : -1); break;
                        case "set": phone.Set(name, text); break;
                        case "answer": phone.Answer(rest); break;
                        case "back": phone.Back(); break;
                        case "show": Console.WriteLine(phone.Screen()); continue;
                        case "quit": phone.Stop(); return 0;
                        default: Console.WriteLine(Help); continue;
                    }
                    if (printed == before) Console.WriteLine("(no change)");
                }
                catch (HostException e) { Console.WriteLine("[phone] " + e.Message); }
                catch (Exception e) { Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message); }
            }
            phone.Stop();
            return 0;
        }
    }
}
