/*
 * Serves the online pages from a local HttpListener that the app reaches through
 * SEMESTERPLANER_CONTENT_HOST, and checks the teaser, a loaded page, a loading text that turns
 * into a no-content notice, and the error shown once the server is gone.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Semesterplaner.Core.ViewModels;
using Xunit;

namespace Semesterplaner.Tests
{
    public class RemoteContentTests
    {
        /// <summary>
        /// Binding port 0 lets the system pick a free port; the listener stops at once so
        /// HttpListener can take it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 200 times 50 ms, about ten seconds, since the pages load in the
            // background.
            for (var i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void TeaserPageLoadFailedAndNetworkError()
        {
            var port = FreePort();
            var release = new ManualResetEventSlim();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Only the tip path gets a body; other requests wait on release before answering 404,
            // so a page can be seen while still loading.
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    var context = server.GetContext();
                    if (context.Request.Url.AbsolutePath == "/app.php/aktuellertipp")
                    {
                        var body = Encoding.UTF8.GetBytes("<html><body><!-- TEASER  Früh anfangen! --><p>Heute: früh anfangen.</p></body></html>");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        release.Wait();
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable("SEMESTERPLANER_CONTENT_HOST", "http://127.0.0.1:" + port);
            try
            {
                using (var run = new AppRun())
                {
                    run.Do("ShowInfosAndNewsCommand");
                    var infos = run.Screen<InfosAndNewsViewModel>();
                    // The teaser is the text after the TEASER marker inside the HTML comment, with
                    // the spaces trimmed.
                    WaitFor(() => infos.HasTipOfTheDayTeaser);
                    Assert.Equal("Früh anfangen!", infos.TipOfTheDayTeaser);

                    run.Do("ShowTipOfTheDayCommand");
                    var tip = run.Screen<OnlineContentViewModel>();
                    Assert.Equal("Lerntipp", tip.Title);
                    WaitFor(() => tip.Html.Contains("Heute: früh anfangen."));

                    run.Do("CloseCommand");
                    run.Do("ShowRecommendedBooksCommand");
                    var books = run.Screen<OnlineContentViewModel>();
                    Assert.Equal("Buchtipps", books.Title);
                    // The server still holds the books request, so the page shows its loading
                    // text.
                    Assert.Contains("wird geladen", books.Html);
                    release.Set();
                    // Released, the server answers 404, which the page turns into a no-content
                    // notice.
                    WaitFor(() => books.Html.Contains("Derzeit stehen keine Inhalte zur Verfügung."));

                    run.Do("CloseCommand");
                    // With the server stopped the hotline request cannot connect, giving the load
                    // error text.
                    server.Stop();
                    run.Do("ShowHotlineCommand");
                    var hotline = run.Screen<OnlineContentViewModel>();
                    WaitFor(() => hotline.Html.Contains("Inhalt konnte nicht geladen werden."));

                    // A page that failed leaves the tip cached earlier today in place.
                    run.Do("CloseCommand");
                    run.Do("ShowTipOfTheDayCommand");
                    Assert.Contains("Heute: früh anfangen.", run.Screen<OnlineContentViewModel>().Html);
                }
            }
            finally
            {
                // Clears the variable for later tests and releases any held request so the server
                // task can finish.
                Environment.SetEnvironmentVariable("SEMESTERPLANER_CONTENT_HOST", null);
                release.Set();
                server.Close();
            }
        }
    }
}
