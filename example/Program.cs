// The console host: it does the phone platform's part for the core. It starts the app, keeps the shown screens,
// prints the current one, reads taps and typing as input lines, and answers the messages that a phone shows as
// dialogs, pickers or the browser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Services;
using Semesterplaner.Core.Utils;
using Semesterplaner.Phone;

namespace Semesterplaner.Console
{
    public static class Program
    {
        /// <summary>
        /// Takes the contacts file from the first argument, else contacts.txt beside the program.
        /// Run returns when input ends, when "quit" is typed or when no screen is left open.
        /// </summary>
        public static void Main(string[] args)
        {
            var contactsFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "contacts.txt");
            ConsoleHost.Start(System.Console.In, System.Console.Out, contactsFile).Run();
        }
    }

    /// <summary>
    /// Acts as the view dispatcher. ShowViewModel and Close grow and shrink a list of open screens,
    /// and the last one is Current. Input lines act on Current through reflection. Dialog messages
    /// from the core read their answer from the same input as the commands.
    /// </summary>
    public sealed class ConsoleHost : IMvxViewDispatcher
    {
        /// <summary>
        /// Trimmed, lower-cased answers that count as yes. Anything else counts as no, including an
        /// empty line or the end of input.
        /// </summary>
        private static readonly string[] YES = { "j", "ja", "y", "yes" };

        private readonly TextReader _input;
        private readonly TextWriter _output;
        private readonly AddressBookContactsService _addressBook;
        private readonly MvxViewModelLoader _loader = new MvxViewModelLoader();
        private readonly List<MvxViewModel> _screens = new List<MvxViewModel>();
        /// <summary>
        /// Set by anything that already wrote output for the current line, so that Execute prints
        /// the whole screen only when nothing else did.
        /// </summary>
        private bool _printed;

        private ConsoleHost(TextReader input, TextWriter output, AddressBookContactsService addressBook)
        {
            _input = input;
            // The synchronized wrapper makes writes from any thread go out one at a time, so one
            // line cannot break into another.
            _output = TextWriter.Synchronized(output);
            _addressBook = addressBook;
        }

        /// <summary>
        /// Gives null once every screen is closed, and that stops Run.
        /// </summary>
        public MvxViewModel Current
        {
            get { return _screens.LastOrDefault(); }
        }

        /// <summary>
        /// Starts the app as the platform does: fresh IoC, messenger, dispatcher, phone stand-ins, the core's
        /// bootstrap actions, App.Initialize, the stored reminders scheduled again, then the app start.
        /// </summary>
        public static ConsoleHost Start(TextReader input, TextWriter output, string contactsFile)
        {
            // Clears every registration, so a second Start in the same process begins empty.
            Mvx.ClearAll();
            var host = new ConsoleHost(input, output, new AddressBookContactsService(contactsFile));
            var messenger = new MvxMessengerHub();
            Mvx.RegisterSingleton<IMvxMessenger>(messenger);
            // The host itself is the dispatcher, so navigation in the core lands in ShowViewModel
            // and Close.
            Mvx.RegisterSingleton<IMvxViewDispatcher>(host);
            Mvx.RegisterSingleton<IContactsService>(host._addressBook);
            // Runs each concrete bootstrap action in the core's assembly, such as plugin loaders.
            // This happens before App.Initialize, so that whatever they register can already be
            // resolved there.
            foreach (var type in typeof(App).Assembly.GetTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract))
            {
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            }
            // Subscribed before the app starts, so that messages published while it starts are
            // already answered.
            host.Subscribe(messenger);

            new App().Initialize();
            // Registered after App.Initialize, so it replaces any registration of this interface
            // made there, because Mvx keeps only the last one per type. Its database service comes
            // from what Initialize registered.
            Mvx.RegisterSingleton<IScheduledNotificationService>(new ScheduledNotificationService(
                Mvx.Resolve<IScheduledNotificationDatabaseService>(), host._output));
            Mvx.Resolve<IScheduledNotificationService>().PublishAllScheduledNotifications();
            // If the start shows no screen, Current stays null and Run ends at once.
            Mvx.Resolve<IMvxAppStart>().Start();
            return host;
        }

        public void Run()
        {
            string line;
            // Current is checked first, so the loop also stops as soon as a line closes the last
            // screen. A null from ReadLine means the input has ended.
            while (Current != null && (line = _input.ReadLine()) != null && line.Trim() != "quit")
            {
                Execute(line);
            }
        }

        /// <summary>
        /// One input line: "Path" runs a command or prints a property, "Path value" sets a property or runs a
        /// command with an argument, "link URL" clicks a link, "convert[back] Converter[:args] value [parameter]"
        /// binds a value through a converter.
        /// </summary>
        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return;
            _printed = false;
            // Only the first space splits the line. For example, "Title Neue Notiz" gives head
            // "Title" and rest "Neue Notiz", so a value may contain spaces.
            var split = line.IndexOf(' ');
            var head = split < 0 ? line : line.Substring(0, split);
            var rest = split < 0 ? null : line.Substring(split + 1);
            // Any failure, including one thrown inside a command, a getter or a setter, is printed
            // as one line, and the loop goes on.
            try
            {
                if (head == "link") OpenLink(rest);
                else if (head == "convert" || head == "convertback") Convert(head == "convertback", rest);
                else Apply(head, rest);
            }
            catch (Exception exception)
            {
                // Reflection wraps exceptions thrown by invoked members, so the innermost cause is
                // shown instead.
                _output.WriteLine("Fehler: " + Unwrap(exception).Message);
            }
            // The screen is printed after each line unless something already wrote it, such as a
            // navigation that printed the new screen or a single value that was printed.
            if (!_printed) Print();
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            var viewModel = _loader.LoadViewModel(request);
            // The handler stays attached after its screen closes, but it acts only while that
            // screen is Current.
            viewModel.PropertyChanged += (sender, e) =>
            {
                // As a web view would reload: a changed page of the current screen is written again.
                if (sender == Current && e.PropertyName.EndsWith("Html", StringComparison.Ordinal))
                {
                    // The event carries only the property name, so the value is read again by that
                    // name.
                    var html = sender.GetType().GetProperty(e.PropertyName).GetValue(sender) as string;
                    _output.WriteLine("{0} aktualisiert: {1}", e.PropertyName, WriteHtml(e.PropertyName, html));
                }
            };
            _screens.Add(viewModel);
            Print();
            return true;
        }

        public bool Close(MvxViewModel viewModel)
        {
            // A view model that is not open gives false and prints nothing. Any open screen can be
            // closed, not only the last one.
            if (!_screens.Remove(viewModel)) return false;
            Print();
            return true;
        }

        public void Print()
        {
            _printed = true;
            if (Current == null)
            {
                _output.WriteLine("== (kein Bildschirm)");
                return;
            }
            _output.WriteLine("== " + Current.GetType().Name);
            // Starts at depth 0. Objects held in properties are expanded down to depth 2, while
            // list items are expanded at every depth.
            PrintObject(Current, "  ", 0);
        }

        private void Subscribe(IMvxMessenger messenger)
        {
            messenger.Subscribe<ShowAlertRequest>(m => _output.WriteLine("Hinweis: {0}: {1}", m.Title, m.Message));
            messenger.Subscribe<ShowYesNoChoiceRequest>(m =>
            {
                _output.WriteLine("Frage: {0}: {1} (j/n)", m.Title, m.Message);
                // Only a yes answer runs YesAction, and a no runs NoAction when the request has
                // one. The answer line is read here, so Run never sees it as a command.
                if (YES.Contains((_input.ReadLine() ?? string.Empty).Trim().ToLowerInvariant())) m.YesAction();
                else if (m.NoAction != null) m.NoAction();
            });
            messenger.Subscribe<LinkClickedMessage>(m => _output.WriteLine("Link geöffnet: " + m.URL));
            messenger.Subscribe<PickContactRequest>(m =>
            {
                _output.WriteLine("Kontakt wählen:");
                foreach (var contact in _addressBook.Contacts) _output.WriteLine("  {0}: {1}", contact.Id, contact.DisplayName);
                var id = (_input.ReadLine() ?? string.Empty).Trim();
                // A known id is published back as an added contact, as if it had been picked on
                // the phone. An unknown id or an empty line picks nothing.
                if (_addressBook.GetContact(id) != null) messenger.Publish(new ContactRelationChangedMessage(this, id, ContactOperation.Add));
                else _output.WriteLine("Keine Auswahl.");
            });
            messenger.Subscribe<ShowContactRequest>(m =>
            {
                var contact = _addressBook.GetContact(m.ContactId);
                // Falls back to the raw id when the address book has no such contact.
                _output.WriteLine("Kontakt: " + (contact != null ? contact.DisplayName : m.ContactId));
            });
        }

        private void Apply(string path, string argument)
        {
            object owner;
            PropertyInfo property;
            var value = Walk(path, out owner, out property);
            var command = value as ICommand;
            // A command runs with or without an argument. For example, "X" runs command X with
            // null, and "X Items[0]" passes the first item.
            if (command != null)
            {
                command.Execute(argument == null ? null : Argument(argument));
            }
            else if (argument == null)
            {
                // Printing this one value sets _printed, so the whole screen is not printed after
                // it.
                PrintValue(path, value, string.Empty, 0);
                _printed = true;
            }
            else
            {
                // A path that ends in an index has no property, so "Items[0] x" cannot be set.
                if (property == null) throw new InvalidOperationException(path + " kann nicht gesetzt werden.");
                var objectArgument = Argument(argument);
                // An object from a path that fits the property type is assigned as it is.
                // Otherwise the text is parsed into the property type with invariant rules, so
                // "3.5" sets a double to 3.5.
                property.SetValue(owner, property.PropertyType.IsInstanceOfType(objectArgument) ? objectArgument
                    : MvxStringToTypeParser.Parse(argument, property.PropertyType));
            }
        }

        /// <summary>
        /// A path on the current screen passes its object, as a tapped item would; any other text stays text.
        /// </summary>
        private object Argument(string text)
        {
            object value;
            // A text that also names a property of the current screen passes that property's value
            // instead of the text.
            return TryWalk(text, out value) ? value : text;
        }

        private bool TryWalk(string path, out object value)
        {
            try
            {
                object owner;
                PropertyInfo property;
                value = Walk(path, out owner, out property);
                return true;
            }
            catch (Exception)
            {
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Follows "Name", "Name[index]" and "Name.Name" from the current screen; property is the last one
        /// named, unless an index ends the path.
        /// </summary>
        private object Walk(string path, out object owner, out PropertyInfo property)
        {
            object current = Current;
            owner = null;
            property = null;
            // For example, with "Groups[1].Name", Groups is read from the screen, item 1 is taken
            // from that list and Name is read from it. The result has owner set to that item and
            // property set to Name.
            foreach (var segment in path.Split('.'))
            {
                var bracket = segment.IndexOf('[');
                var name = bracket < 0 ? segment : segment.Substring(0, bracket);
                owner = current;
                property = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                // An unknown name throws, and TryWalk turns that into false. A null value in the
                // middle of a path makes the next step throw too.
                if (property == null) throw new ArgumentException("Unbekannt: " + name);
                current = property.GetValue(current);
                if (bracket >= 0)
                {
                    // The value must implement IList. The index is read with invariant digits, and
                    // a missing or out-of-range index throws.
                    current = ((IList)current)[int.Parse(segment.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture)];
                    // Clearing property makes Apply refuse to set a list item.
                    property = null;
                }
            }
            return current;
        }

        private void OpenLink(string url)
        {
            // App protocol URLs open a screen inside the app, as a tapped link in a page would.
            // Any other URL is only reported.
            if (AppProtocolURL.IsAppProtocolURL(url))
            {
                ShowViewModel(ViewModelUtils.CreateViewModelRequest(AppProtocolURL.Parse(url)));
            }
            else
            {
                _output.WriteLine("Link geöffnet: " + url);
            }
        }

        /// <summary>
        /// Calls a converter of the core as a bound view would: "Name[:constructor arguments] value [parameter]",
        /// where value may be a path on the current screen.
        /// </summary>
        private void Convert(bool back, string text)
        {
            // The text splits into at most three parts, so the parameter may contain spaces. For
            // example, "X:1,2 Value a b" builds converter X with 1 and 2, converts Value and
            // passes "a b" as the parameter.
            var parts = text.Split(new[] { ' ' }, 3);
            var nameAndArguments = parts[0].Split(':');
            var type = typeof(App).Assembly.GetType("Semesterplaner.Core.Converters." + nameAndArguments[0], true);
            var arguments = nameAndArguments.Length > 1 ? nameAndArguments[1].Split(',') : new string[0];
            // Takes the first public constructor whose parameter count matches the arguments and
            // parses each argument into its parameter type. Without ":", only a parameterless
            // constructor fits.
            var constructor = type.GetConstructors().First(c => c.GetParameters().Length == arguments.Length);
            var converter = constructor.Invoke(constructor.GetParameters()
                .Select((p, i) => MvxStringToTypeParser.Parse(arguments[i], p.ParameterType)).ToArray());
            // These are TFrom and TTo only when the converter derives directly from the generic
            // base class.
            var types = type.BaseType.GetGenericArguments();
            object value;
            // A value that is not a path is parsed as TFrom going forward and as TTo going back.
            // The other type is passed in as the target type.
            if (!TryWalk(parts[1], out value)) value = MvxStringToTypeParser.Parse(parts[1], types[back ? 1 : 0]);
            var result = type.GetMethod(back ? "ConvertBack" : "Convert", new[] { typeof(object), typeof(Type), typeof(object), typeof(CultureInfo) })
                .Invoke(converter, new[] { value, types[back ? 0 : 1], parts.Length > 2 ? parts[2] : null, CultureInfo.CurrentCulture });
            _output.WriteLine("{0}({1}) = {2}", nameAndArguments[0], Text(value), Text(result));
            _printed = true;
        }

        private void PrintObject(object target, string indent, int depth)
        {
            var commands = new List<string>();
            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Write-only properties and indexers are skipped, since neither can be read
                // without arguments.
                if (property.GetGetMethod() == null || property.GetIndexParameters().Length > 0) continue;
                // Commands are listed by name at the end instead of being printed as values.
                if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                {
                    commands.Add(property.Name);
                    continue;
                }
                object value;
                try
                {
                    value = property.GetValue(target);
                }
                catch (Exception exception)
                {
                    _output.WriteLine("{0}{1}: Fehler: {2}", indent, property.Name, Unwrap(exception).Message);
                    continue;
                }
                PrintValue(property.Name, value, indent, depth);
            }
            if (commands.Count > 0) _output.WriteLine(indent + "Befehle: " + string.Join(", ", commands));
        }

        private void PrintValue(string name, object value, string indent, int depth)
        {
            var list = value as IEnumerable;
            // Html strings go to a file named after the property, and its path is printed instead
            // of the markup.
            if (value is string && name.EndsWith("Html", StringComparison.Ordinal))
            {
                _output.WriteLine("{0}{1}: {2}", indent, name, WriteHtml(name, (string)value));
            }
            else if (list != null && !(value is string))
            {
                var items = list.Cast<object>().ToList();
                _output.WriteLine("{0}{1}: {2} Einträge", indent, name, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    if (IsComplex(items[i]))
                    {
                        _output.WriteLine("{0}  [{1}]", indent, i);
                        PrintObject(items[i], indent + "    ", depth + 1);
                    }
                    else
                    {
                        _output.WriteLine("{0}  [{1}] {2}", indent, i, Text(items[i]));
                    }
                }
            }
            else if (IsComplex(value) && depth < 2)
            {
                _output.WriteLine(indent + name + ":");
                PrintObject(value, indent + "  ", depth + 1);
            }
            else
            {
                _output.WriteLine("{0}{1}: {2}", indent, name, Text(value));
            }
        }

        private static bool IsComplex(object value)
        {
            // Strings, numbers, dates, enums and library types all print as text, because only
            // types in a namespace beginning with Semesterplaner count.
            return value != null && !value.GetType().IsEnum && (value.GetType().Namespace ?? string.Empty).StartsWith("Semesterplaner", StringComparison.Ordinal);
        }

        private static string Text(object value)
        {
            if (value == null) return "(null)";
            // Line breaks are shown as \n, so a value stays on one line. Dates print as yyyy-MM-dd
            // HH:mm, without seconds.
            if (value is string) return "\"" + ((string)value).Replace("\n", "\\n") + "\"";
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            // Invariant culture makes 0.5 print with a dot whatever the machine's culture is.
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string WriteHtml(string name, string html)
        {
            // The file lies in the current folder. Each write replaces the last page with the same
            // property name, whichever screen it came from, and a null page gives an empty file.
            var path = Path.GetFullPath(name + ".html");
            File.WriteAllText(path, html ?? string.Empty);
            return path;
        }

        private static Exception Unwrap(Exception exception)
        {
            while (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
            return exception;
        }
    }
}
