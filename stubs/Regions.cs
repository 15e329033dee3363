// Stand-in for Prism 5's Microsoft.Practices.Prism.Regions: named regions hosted by ContentControls that
// set the attached property RegionManager.RegionName, and RegisterViewWithRegion, which shows a view
// built through the Unity container in the host of that name.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
    }

    /// <summary>
    /// Hosts and registered views are kept for the whole application, in static tables, because a
    /// host that sets the attached RegionName property has no RegionManager instance to reach.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private static readonly Dictionary<string, ContentControl> Hosts = new Dictionary<string, ContentControl>();
        private static readonly Dictionary<string, Func<object>> Views = new Dictionary<string, Func<object>>();

        private readonly IUnityContainer _container;

        public RegionManager(IUnityContainer container)
        {
            _container = container;
        }

        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                                                new PropertyMetadata(OnRegionNameChanged));

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string) regionTarget.GetValue(RegionNameProperty);
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            var regionName = (string) e.NewValue;
            Hosts[regionName] = (ContentControl) host;
            Show(regionName);
        }

        internal void RegisterView(string regionName, Type viewType)
        {
            Views[regionName] = () => _container.Resolve(viewType);
            Show(regionName);
        }

        // Builds the region's view into its host once both the host and the registration exist.
        private static void Show(string regionName)
        {
            if (Hosts.TryGetValue(regionName, out var host) && Views.TryGetValue(regionName, out var buildView))
            {
                host.Content = buildView();
            }
        }
    }

    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Shows a view of the given type, built through the container, in the region of that name, now if
        /// its host exists, else when the host appears.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            ((RegionManager) regionManager).RegisterView(regionName, viewType);
            return regionManager;
        }
    }
}
