// Stand-in for the phone and for the Xamarin.Forms Android platform renderer: it starts the app on
// a one-thread dispatcher, does the platform's part (IsPlatformEnabled, Appearing/Disappearing,
// dialogs), "renders" the visible page as text and feeds it input the way renderers do.
// One Phone per process (Xamarin.Forms keeps process-wide state); Stop it before starting another.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CashMobile.Clases;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>What the phone refuses to do (hidden, disabled or missing element, no dialog...).</summary>
    public sealed class HostException : InvalidOperationException
    {
        public HostException(string message) : base(message) { }
    }

    /// <summary>A dialog the app showed (DisplayAlert, DisplayActionSheet, DisplayPromptAsync).</summary>
    public sealed class Dialog
    {
        public string Kind, Title, Message, Answer;
        public List<string> Buttons = new List<string>();
        public bool IsOpen = true;
        internal Func<string, bool> Respond;
        public override string ToString() =>
            $"{Kind}: {Title} | {Message} [{string.Join("] [", Buttons)}]" + (IsOpen ? "" : " -> " + (Answer ?? "(cancelled)"));
    }

    public sealed class Phone
    {
        public static Phone Current { get; private set; }
        public int WifiStrength { get; set; } = 4;
        /// <summary>Quiet time (ms) after which the dispatcher counts as idle; and the longest wait.</summary>
        public int SettleMs { get; set; } = 100;
        public int TimeoutMs { get; set; } = 10000;
        /// <summary>Scripted answers for the next dialogs (button text, or prompt text; null cancels).</summary>
        public Queue<string> Answers { get; } = new Queue<string>();
        /// <summary>Called on each dialog; a non-null result answers it.</summary>
        public Func<Dialog, string> OnDialog { get; set; }
        /// <summary>Every dialog shown, in order.</summary>
        public List<Dialog> Dialogs { get; } = new List<Dialog>();
        /// <summary>Exceptions that escaped the app's code on the main thread (the phone would crash).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();
        /// <summary>Where the changed screen, dialogs and errors are printed (the console); null for none.</summary>
        public Action<string> Output { get; set; }
        public Application App { get; private set; }
        /// <summary>The visible page (innermost current page of the top modal or of MainPage).</summary>
        public Page CurrentPage { get; private set; }
        public Dialog OpenDialog { get { lock (Dialogs) return Dialogs.FirstOrDefault(d => d.IsOpen); } }

        Dispatcher _dispatcher;
        List<Page> _shown = new List<Page>();
        string _lastScreen;
        View _lastTapped;
        int _tapCount;

        public void Start(Func<Application> createApp)
        {
            if (Current != null) throw new HostException("a phone is already running in this process: Stop it first");
            Current = this;
            var culture = new CultureInfo("es-ES");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
            // The phone has a documents folder (where the app keeps its error log).
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            _dispatcher = new Dispatcher(culture) { AfterBatch = AfterBatch, OnError = Error };
            Device.PlatformServices = new PlatformServices(_dispatcher);
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IWifiSignal, WifiSignal>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (p, a) =>
                Show("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }, false, t => a.SetResult(t != null && t == a.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (p, a) =>
                Show("sheet", a.Title, null, (a.Buttons ?? new string[0]).Concat(new[] { a.Destruction, a.Cancel }), false, t => a.SetResult(t ?? a.Cancel)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, "Xamarin.SendPrompt", (p, a) =>
                Show("prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel }, true, t => a.SetResult(t == a.Cancel ? null : t)));
            try
            {
                Run(() =>
                {
                    App = createApp();
                    if (Application.Current == null) Application.Current = App;
                    App.SendStart();
                });
            }
            catch { Stop(); throw; }
        }

        static bool Match(string text, string button) => text != null && button != null && string.Equals(text.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);

        public void Stop()
        {
            if (Current != this) return;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet");
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, "Xamarin.SendPrompt");
            _dispatcher.Stop();
            Ticker.SetDefault(null);
            Application.Current = null;
            App = null;
            CurrentPage = null;
            Current = null;
        }

        // ---- running code on the phone's main thread ----

        public void Run(Action action) => Run<object>(() => { action(); return null; });

        public T Run<T>(Func<T> func)
        {
            if (_dispatcher.IsDispatcherThread) return func();
            T result = default;
            Exception error = null;
            _dispatcher.Invoke(() => { try { result = func(); } catch (Exception e) { error = e; } });
            if (!WaitIdle()) (Output ?? Console.Error.WriteLine)($"[phone] still busy after {TimeoutMs} ms");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Runs func on the main thread; completes when its task has and the phone is idle.</summary>
        public async Task RunAsync(Func<Task> func)
        {
            var started = new TaskCompletionSource<Task>(TaskCreationOptions.RunContinuationsAsynchronously);
            _dispatcher.Invoke(() => { try { started.SetResult(func()); } catch (Exception e) { started.SetException(e); } });
            await (await started.Task.ConfigureAwait(false)).ConfigureAwait(false);
            await Task.Run(WaitIdle).ConfigureAwait(false);
        }

        /// <summary>Waits until no work is queued or running for SettleMs and no async void handler is
        /// pending (unless a dialog waits for an answer). False after TimeoutMs.</summary>
        public bool WaitIdle()
        {
            if (_dispatcher.IsDispatcherThread) throw new HostException("WaitIdle cannot run on the phone's main thread");
            var end = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
            while (DateTime.UtcNow < end)
            {
                if (_dispatcher.IsQuiet(SettleMs) && (_dispatcher.PendingOperations <= 0 || OpenDialog != null)) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        void Error(Exception e)
        {
            lock (Errors) Errors.Add(e);
            (Output ?? Console.Error.WriteLine)("[error] " + e.GetType().Name + ": " + e.Message);
        }

        // ---- the platform's part after each batch of work ----

        void AfterBatch()
        {
            if (App == null) return;
            var roots = new List<Page>();
            if (App.MainPage != null) roots.Add(App.MainPage);
            if (App.MainPage != null) roots.AddRange(App.MainPage.Navigation.ModalStack);
            foreach (var root in roots) Enable(root);
            var chain = new List<Page>();
            for (var p = roots.LastOrDefault(); p != null; p = (p as IPageContainer<Page>)?.CurrentPage) chain.Add(p);
            foreach (var p in Enumerable.Reverse(_shown).Where(p => !chain.Contains(p)).ToList()) p.SendDisappearing();
            var old = _shown;
            _shown = chain;
            foreach (var p in chain.Where(p => !old.Contains(p))) p.SendAppearing();
            CurrentPage = chain.LastOrDefault();
            var screen = Render();
            if (screen != _lastScreen) { _lastScreen = screen; Output?.Invoke(screen); }
        }

        static void Enable(Element e)
        {
            if (e is VisualElement v && !v.IsPlatformEnabled) v.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Enable(child);
        }

        /// <summary>A dialog arrives: recorded, then answered by OnDialog or Answers, or left open.</summary>
        void Show(string kind, string title, string message, IEnumerable<string> buttons, bool anyText, Action<string> setResult)
        {
            var d = new Dialog { Kind = kind, Title = title, Message = message, Buttons = buttons.Where(b => b != null).ToList() };
            d.Respond = t =>
            {
                var b = t == null || anyText ? t : d.Buttons.FirstOrDefault(x => Match(t, x));
                if (t != null && b == null) return false;
                setResult(b);
                return true;
            };
            lock (Dialogs) Dialogs.Add(d);
            string answer = OnDialog?.Invoke(d);
            bool scripted = answer != null;
            lock (Answers) if (!scripted && Answers.Count > 0) { answer = Answers.Dequeue(); scripted = true; }
            if (scripted) _dispatcher.Invoke(() => { if (!Respond(d, answer)) Error(new HostException($"scripted answer '{answer}' fits no button of {d}")); });
        }

        bool Respond(Dialog d, string text)
        {
            if (!d.IsOpen || !d.Respond(text)) return false;
            d.Answer = text;
            d.IsOpen = false;
            return true;
        }

        // ---- the screen ----

        /// <summary>The visible page as text, with the open dialog at the bottom.</summary>
        public string Screen() => Run(() => Render());

        string Render()
        {
            var page = CurrentPage;
            if (page == null) return "(no page)";
            var sb = new StringBuilder();
            sb.AppendLine("== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ==");
            var names = Names(page);
            foreach (var e in Shown(page)) Describe(e, names, sb);
            var d = OpenDialog;
            if (d != null) sb.AppendLine("[dialog] " + d);
            return sb.ToString().TrimEnd();
        }

        /// <summary>The page's elements that are shown (not inside a hidden parent), in tree order.</summary>
        static IEnumerable<Element> Shown(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            if (e is ItemsView<Cell> || e is ItemsView) yield break;
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                foreach (var x in Shown(child)) yield return x;
        }

        void Describe(Element e, Dictionary<Element, string> names, StringBuilder sb)
        {
            names.TryGetValue(e, out var name);
            string head(string kind) => kind + (name == null ? "" : " " + name) + (e is VisualElement v && !IsEnabled(v) ? " (disabled)" : "")
                + (e is View w && w.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? " (tap)" : "") + ": ";
            switch (e)
            {
                case Label l when !string.IsNullOrEmpty(Text(l)) || name != null: sb.AppendLine(head("label") + Text(l)); break;
                case Button b: sb.AppendLine(head("button") + "[" + b.Text + "]"); break;
                case ImageButton ib: sb.AppendLine(head("imagebutton") + Source(ib.Source)); break;
                case Image im when name != null || im.GestureRecognizers.Count > 0: sb.AppendLine(head("image") + Source(im.Source)); break;
                case Entry en: sb.AppendLine(head("entry") + "\"" + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text) + "\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : " (" + en.Placeholder + ")")); break;
                case Editor ed: sb.AppendLine(head("editor") + "\"" + ed.Text + "\""); break;
                case Switch sw: sb.AppendLine(head("switch") + (sw.IsToggled ? "on" : "off")); break;
                case Stepper st: sb.AppendLine(head("stepper") + Number(st.Value) + " (" + Number(st.Minimum) + ".." + Number(st.Maximum) + ")"); break;
                case WebView wv:
                    sb.AppendLine(head("web"));
                    foreach (var line in WebText((wv.Source as HtmlWebViewSource)?.Html)) sb.AppendLine("  " + line);
                    break;
                case Picker pk:
                    sb.AppendLine(head("picker") + (pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "(none)")
                        + " of [" + string.Join("|", pk.Items) + "]" + (string.IsNullOrEmpty(pk.Title) ? "" : " (" + pk.Title + ")"));
                    break;
                case ListView lv:
                    sb.AppendLine(head("list"));
                    var rows = Items(lv.ItemsSource);
                    for (int i = 0; i < rows.Count; i++)
                        sb.AppendLine($"  {i}: " + RowText(lv.ItemTemplate, rows[i], lv) + (Equals(rows[i], lv.SelectedItem) ? "  *" : ""));
                    break;
                case ItemsView iv:
                    sb.AppendLine(head("collection"));
                    var items = Items(iv.ItemsSource);
                    var sel = (iv as SelectableItemsView)?.SelectedItem;
                    for (int i = 0; i < items.Count; i++)
                        sb.AppendLine($"  {i}: " + RowText(iv.ItemTemplate, items[i], iv) + (sel != null && Equals(items[i], sel) ? "  *" : ""));
                    break;
            }
        }

        static string Number(double d) => d.ToString(CultureInfo.InvariantCulture);

        /// <summary>The lines a browser shows of a page: style, script and display:none blocks left out,
        /// line breaks only from br, block tags and inside pre; tags dropped, entities decoded.</summary>
        static IEnumerable<string> WebText(string html)
        {
            const RegexOptions o = RegexOptions.Singleline | RegexOptions.IgnoreCase;
            html = Regex.Replace(html ?? "", @"<(style|script)\b.*?</\1\s*>|<(\w+)\b[^>]*display:\s*none[^>]*>.*?</\2\s*>", "", o);
            html = Regex.Replace(html, @"<pre\b.*?</pre\s*>|\s+", m => m.Value.StartsWith("<") ? m.Value.Replace("\n", "<br>") : " ", o);
            html = Regex.Replace(html, @"</?(br|p|div|pre|tr|li|h\d|table)\b[^>]*>", "\n", o);
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
        }

        static string Text(Label l) => l.FormattedText?.ToString() ?? l.Text;
        static string Source(ImageSource s) => (s as FileImageSource)?.File ?? (s as UriImageSource)?.Uri?.ToString() ?? "";
        static List<object> Items(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>A row as the renderer would draw it: the template's cell or view bound to the item.</summary>
        /// <summary>Rows made so far, per list and item (a renderer keeps its cells too, until the list's ItemsSource is set).</summary>
        static readonly ConditionalWeakTable<object, ConditionalWeakTable<object, Tuple<DataTemplate, object>>> _rows =
            new ConditionalWeakTable<object, ConditionalWeakTable<object, Tuple<DataTemplate, object>>>();

        static string RowText(DataTemplate template, object item, Element container)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, container);
            if (template == null || item == null) return item?.ToString();
            if (!_rows.TryGetValue(container, out var made))
            {
                _rows.Add(container, made = new ConditionalWeakTable<object, Tuple<DataTemplate, object>>());
                // A new ItemsSource (even the same list set again) makes the renderer build new cells.
                container.PropertyChanged += (s, e) => { if (e.PropertyName == "ItemsSource") _rows.Remove(container); };
            }
            if (!made.TryGetValue(item, out var row) || row.Item1 != template)
            {
                var created = template.CreateContent();
                if (created is Element el) { el.Parent = container; el.BindingContext = item; }
                made.AddOrUpdate(item, row = Tuple.Create(template, created));
            }
            var content = row.Item2;
            var texts = content switch
            {
                TextCell tc => new[] { tc.Text, tc.Detail },
                EntryCell ec => new[] { ec.Label, ec.Text },
                SwitchCell sc => new[] { sc.Text, sc.On ? "on" : "off" },
                ViewCell vc => Texts(vc.View),
                View v => Texts(v),
                _ => new[] { item?.ToString() },
            };
            return string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t)));
        }

        static string[] Texts(View v) => v == null ? new string[0] : Shown(v).Select(e => e is Label l ? Text(l) : (e as Button)?.Text).ToArray();

        /// <summary>Element → name: the page's fields (x:Name makes one; pages built in code have them too).</summary>
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            for (var t = page.GetType(); t != null && t.Assembly != typeof(Page).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) is Element e && !names.ContainsKey(e))
                        names[e] = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
            return names;
        }

        static bool IsEnabled(VisualElement v)
        {
            for (Element e = v; e != null; e = e.Parent)
                if (e is VisualElement x && !x.IsEnabled) return false;
            return true;
        }

        // ---- input ----

        /// <summary>A shown element of the visible page by name (field / x:Name) or by visible text.</summary>
        public Element Find(string target) => Run(() => FindOnPage(target, false));

        Element FindOnPage(string target, bool mustBeEnabled)
        {
            var page = CurrentPage ?? throw new HostException("no page is shown");
            var names = Names(page);
            var named = names.FirstOrDefault(kv => kv.Value == target).Key ?? page.FindByName(target) as Element;
            if (named != null)
            {
                if (!Shown(page).Contains(named))
                    throw new HostException(OnPage(named, page) ? $"{target} is hidden" : $"{target} is not on the page");
            }
            else
            {
                var shown = Shown(page).ToList();
                string text(Element e) => e switch { Label l => Text(l), Button b => b.Text, ImageButton ib => Source(ib.Source), Image im => Source(im.Source), _ => null };
                // A tap goes to the button showing that text rather than to a label that happens to show it too (a keypad's display).
                named = (mustBeEnabled ? shown.FirstOrDefault(e => e is Button b && b.Text == target) : null)
                    ?? shown.FirstOrDefault(e => text(e) == target)
                    ?? shown.FirstOrDefault(e => string.Equals(text(e)?.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase))
                    ?? shown.FirstOrDefault(e => e is Entry en && en.Placeholder == target)
                    ?? throw new HostException(AllOf(page).Any(e => text(e) == target) ? $"'{target}' is hidden" : $"nothing named or showing '{target}' on the page");
            }
            if (mustBeEnabled && named is VisualElement v && !IsEnabled(v)) throw new HostException($"{target} is disabled");
            return named;
        }

        static IEnumerable<Element> AllOf(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.ToList().SelectMany(AllOf));

        static bool OnPage(Element e, Page page)
        {
            for (; e != null; e = e.Parent) if (e == page) return true;
            return false;
        }

        /// <summary>Taps an element (Button, ImageButton, or the nearest view with tap gestures).
        /// Consecutive taps on one view count up, so a double-tap gesture needs two taps.</summary>
        public void Tap(string target, int times = 1) => Run(() =>
        {
            var e = FindOnPage(target, true);
            for (int i = 0; i < times; i++)
            {
                if (e is Button b) { _lastTapped = null; b.SendPressed(); b.SendClicked(); b.SendReleased(); continue; }
                if (e is ImageButton ib) { _lastTapped = null; ib.SendPressed(); ib.SendClicked(); ib.SendReleased(); continue; }
                var view = e;
                while (view != null && !(view is View w && w.GestureRecognizers.OfType<TapGestureRecognizer>().Any())) view = view.Parent;
                if (!(view is View tapped)) throw new HostException($"{target} does not react to a tap");
                _tapCount = tapped == _lastTapped ? _tapCount + 1 : 1;
                _lastTapped = tapped;
                foreach (var g in tapped.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    if (_tapCount % Math.Max(1, g.NumberOfTapsRequired) == 0) g.SendTapped(tapped);
            }
        });

        /// <summary>Types text into an entry or editor (replacing its text); complete also sends Completed.</summary>
        public void Type(string target, string text, bool complete = false) => Run(() =>
        {
            _lastTapped = null;
            var e = FindOnPage(target, true);
            if (e is Entry en)
            {
                ((IElementController)en).SetValueFromRenderer(Entry.TextProperty, text);
                if (complete) en.SendCompleted();
            }
            else if (e is Editor ed)
            {
                ((IElementController)ed).SetValueFromRenderer(Editor.TextProperty, text);
                if (complete) ed.SendCompleted();
            }
            else throw new HostException($"{target} is not an entry");
        });

        /// <summary>Picks an item of a picker by index or by its text.</summary>
        public void Pick(string target, string indexOrText) => Run(() =>
        {
            _lastTapped = null;
            if (!(FindOnPage(target, true) is Picker pk)) throw new HostException($"{target} is not a picker");
            int i = int.TryParse(indexOrText, out var n) ? n : pk.Items.ToList().FindIndex(x => Match(indexOrText, x));
            if (i < 0 || i >= pk.Items.Count) throw new HostException($"{target} has no item '{indexOrText}'");
            ((IElementController)pk).SetValueFromRenderer(Picker.SelectedIndexProperty, i);
        });

        /// <summary>Sets a switch (on|off) or a stepper (a value within its range) as its renderer does.</summary>
        public void Set(string target, string value) => Run(() =>
        {
            _lastTapped = null;
            var e = FindOnPage(target, true);
            if (e is Switch sw && (value == "on" || value == "off"))
                ((IElementController)sw).SetValueFromRenderer(Switch.IsToggledProperty, value == "on");
            else if (e is Stepper st && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
            {
                if (v < st.Minimum || v > st.Maximum) throw new HostException($"{target} takes {Number(st.Minimum)}..{Number(st.Maximum)}, not {value}");
                ((IElementController)st).SetValueFromRenderer(Stepper.ValueProperty, v);
            }
            else throw new HostException(e is Switch ? $"{target} is a switch: on or off" : e is Stepper ? $"{target} is a stepper: a number" : $"{target} is not a switch or a stepper");
        });

        /// <summary>Taps row index of a ListView, or selects item index of a CollectionView.</summary>
        public void Select(string target, int index) => Run(() =>
        {
            _lastTapped = null;
            var e = FindOnPage(target, true);
            var items = Items((e as ListView)?.ItemsSource ?? (e as ItemsView)?.ItemsSource);
            if (index < 0 || index >= items.Count) throw new HostException($"{target} has no row {index}");
            if (e is ListView lv) lv.NotifyRowTapped(index, null);
            else if (e is SelectableItemsView cv && cv.SelectionMode != SelectionMode.None) cv.SelectedItem = items[index];
            else throw new HostException($"{target} is not a list with selection");
        });

        /// <summary>The back button: closes an open dialog (cancel); else the top page handles it, else the top modal is closed.</summary>
        public void Back() => Run(() =>
        {
            _lastTapped = null;
            if (OpenDialog is Dialog d) { Respond(d, null); return; } // back dismisses a dialog
            var modals = App.MainPage.Navigation.ModalStack;
            var root = modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
            if (root.SendBackButtonPressed()) return;
            if (modals.Count > 0) _ = App.MainPage.Navigation.PopModalAsync();
            else Output?.Invoke("[phone] back on the first page: the app would close");
        });

        /// <summary>Answers the open dialog: a button's text, or a prompt's text (null cancels).</summary>
        public void Answer(string text) => Run(() =>
        {
            var d = OpenDialog ?? throw new HostException("no dialog is open");
            if (!Respond(d, text)) throw new HostException($"'{text}' is none of the buttons [{string.Join("] [", d.Buttons)}]");
        });
    }
}
