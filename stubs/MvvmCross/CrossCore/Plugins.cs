// Stand-in for MvvmCross 3 CrossCore's plugin loading (Cirrious.CrossCore.Plugins): a bootstrap action that the
// host runs at start loads its plugin, whose loader registers the plugin's services.
namespace Cirrious.CrossCore.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
    {
        public virtual void Run()
        {
            new TPlugin().EnsureLoaded();
        }
    }
}
