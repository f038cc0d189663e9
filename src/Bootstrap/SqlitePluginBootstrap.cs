/*
 * Makes MvvmCross load the community SQLite plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Bootstrap {
    public sealed class SqlitePluginBootstrap : MvxPluginBootstrapAction<PluginLoader> {}
}
