using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>The HUD and popup profiles chosen for a game type (ConfigGameTypes).</summary>
    public interface IProfileForGametypeProvider
    {
        HudProfile GetHudProfile(GameType gameType);

        PopupProfile GetPopupProfile(GameType gameType);
    }

    public class ProfilesForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameType gameType) => ConfigGameTypes.I.GetHudProfileId(gameType).GetEntity<HudProfile>();

        public PopupProfile GetPopupProfile(GameType gameType) => ConfigGameTypes.I.GetPopupProfileId(gameType).GetEntity<PopupProfile>();
    }

    /// <summary>
    /// The ready-to-check form of an entity, built on first request and rebuilt after the entity is saved or deleted.
    /// </summary>
    public abstract class ProxyProvider<TEntity, TProxy> where TEntity : MultiEntity where TProxy : class
    {
        private readonly Dictionary<int, TProxy> proxies = new Dictionary<int, TProxy>();

        protected ProxyProvider()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<TEntity>>().Subscribe(x => Forget(x.Id));
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<TEntity>>().Subscribe(x => Forget(x.Id));
        }

        /// <summary>Null when there is no entity with this id.</summary>
        public TProxy GetProxy(int id)
        {
            lock (proxies)
            {
                if (proxies.TryGetValue(id, out var proxy))
                    return proxy;
                var entity = id.GetEntity<TEntity>();
                if (entity == null)
                    return null;
                return proxies[id] = Create(entity);
            }
        }

        protected abstract TProxy Create(TEntity entity);

        protected void Forget(int id)
        {
            lock (proxies) proxies.Remove(id);
        }

        protected void ForgetAll()
        {
            lock (proxies) proxies.Clear();
        }
    }

    public class FilterCheckProxyProvider : ProxyProvider<Filter, FilterCheckProxy>
    {
        protected override FilterCheckProxy Create(Filter entity) => new FilterCheckProxyConverter().Convert(entity);
    }

    /// <summary>The proxy of a group's filter, marked with the group.</summary>
    public class FilterGroupProxyProvider : ProxyProvider<FilterGroup, FilterCheckProxy>
    {
        public FilterGroupProxyProvider()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => ForgetAll());
        }

        protected override FilterCheckProxy Create(FilterGroup entity)
        {
            var filter = entity.FilterId.GetFilter();
            if (filter == null)
                return null;
            var proxy = new FilterCheckProxyConverter().Convert(filter);
            proxy.FilterGroup = entity;
            proxy.FilterGroupId = entity.Id;
            proxy.FilterGroupShortId = entity.ShortId;
            return proxy;
        }
    }

    /// <summary>The filters a popup's display conditions check, as proxies.</summary>
    public class PopupProxy
    {
        public List<FilterCheckProxy> DisplayFiltersProxies;

        public PopupProxy(Popup popup)
        {
            var filters = Workflow.Get<FilterCheckProxyProvider>();
            DisplayFiltersProxies = popup.GetDisplayFiltersIds().Distinct().Select(filters.GetProxy).NotNull().ToList();
        }
    }

    public class HudProfileProxyProvider : ProxyProvider<HudProfile, PopupProxy>
    {
        public HudProfileProxyProvider()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => ForgetAll());
        }

        protected override PopupProxy Create(HudProfile entity) => new PopupProxy(entity.Popup);
    }

    public class PopupProfileProxyProvider : ProxyProvider<PopupProfile, PopupProxy>
    {
        public PopupProfileProxyProvider()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => ForgetAll());
        }

        protected override PopupProxy Create(PopupProfile entity) => new PopupProxy(entity.Popup);
    }
}
