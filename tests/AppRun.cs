using System;
using System.Collections.Generic;
using System.IO;
using Cirrious.CrossCore;
using Semesterplaner.Console;

namespace Semesterplaner.Tests
{
    /// <summary>
    /// The app started by the console host in a folder of its own, with an address book there; yes/no questions
    /// and the contact picker read their answers from Answers.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        private readonly string _previousFolder = Environment.CurrentDirectory;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "semesterplaner-" + Guid.NewGuid().ToString("N"));
        public readonly Queue<string> Answers = new Queue<string>();
        public readonly StringWriter Output = new StringWriter();
        public ConsoleHost Host;

        public AppRun()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            File.WriteAllLines(ContactsFile, new[] { "1;Anna;;Becker", "2;Jonas;Maria;Schmidt", "3;Lea;;Wagner" });
            Start();
        }

        public string ContactsFile
        {
            get { return Path.Combine(Folder, "contacts.txt"); }
        }

        public void Start()
        {
            Host = ConsoleHost.Start(new AnswerReader(Answers), Output, ContactsFile);
        }

        /// <summary>
        /// One input line, as typed into the host; the line must not end in an error.
        /// </summary>
        public void Do(string line)
        {
            var before = Output.ToString().Length;
            Host.Execute(line);
            var printed = Output.ToString().Substring(before);
            if (printed.Contains("Fehler:")) throw new InvalidOperationException(line + ": " + printed);
        }

        public T Screen<T>()
        {
            return (T)(object)Host.Current;
        }

        public T Resolve<T>()
        {
            return Mvx.Resolve<T>();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousFolder;
            Directory.Delete(Folder, true);
        }

        private sealed class AnswerReader : TextReader
        {
            private readonly Queue<string> _lines;

            public AnswerReader(Queue<string> lines)
            {
                _lines = lines;
            }

            public override string ReadLine()
            {
                return _lines.Count > 0 ? _lines.Dequeue() : null;
            }
        }
    }
}
