/*
 * Startup loader for the model layer: Initialize first sets up the protobuf type model, then loads
 * the entity repositories and registers them in the Workflow container, along with factories and
 * providers, for later lookup by type. Multi entities are loaded as a folder tree with undo/redo
 * and sync managers, while simple and templated entities are loaded flat from one directory with a
 * given extension. Each loader times itself, logs the object count and sends telemetry metrics.
 * The static removal helper later prunes locked entities whose pack is not purchased.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Config;
using ZenreVex.RangeResearch;
using ZenreVex.Telemetry;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
    public class ModelModule
    {
        /// <summary>
        /// Set once the subtype mapping is in RuntimeTypeModel.Default; it is static, so the guard
        /// holds across all ModelModule instances.
        /// </summary>
        public static bool IsProtoMetadataLoaded = false;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // Metadata comes first so the MultiEntity subtype mapping exists in the default
            // protobuf model before the repositories below are loaded.
            LoadProtoMetadata();
            LoadRepositories();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadRepositories()
        {
            // Filters take their short-id repository when created, so it is loaded before them.
            // Load() is cast back to the concrete type so the instance is registered under
            // FilterIdRepository rather than under the base type Load returns.
            Workflow.RegisterInstance(new FilterIdRepository().Load() as FilterIdRepository);
            Workflow.RegisterInstance(new FilterGroupsIdRepository().Load() as FilterGroupsIdRepository);

            // Each call builds and registers a folder tree, its sync managers, a repository and a
            // Factory<T> for that type.
            LoadMultiEntity<Filter>();
            LoadMultiEntity<Badge>();
            LoadMultiEntity<ExpressionStat>();
            LoadMultiEntity<RangeReport>();

            // Filter also gets a dialog-capable factory, registered after the plain
            // Factory<Filter> from LoadMultiEntity<Filter>; this one instance is registered under
            // both Factory<Filter> and FactoryWithDialogs<Filter>.
            FactoryWithDialogs<Filter> filterFactory = new FactoryWithDialogs<Filter>(new ObjectCopierProto(), GlobalConfig.AllowCreateBaseEntities);
            Workflow.RegisterInstance(filterFactory as Factory<Filter>);
            Workflow.RegisterInstance(filterFactory);
            
            LoadSimpleEntity<PopupProfile>(PathsProvider.GetRelativeDir<PopupProfile>(), PathsProvider.PopupProfileExtension, "PopupProfiles");
            LoadSimpleEntity<HudProfile>(PathsProvider.GetRelativeDir<HudProfile>(), PathsProvider.HudProfileExtenion, "HudProfiles");

            // LoadSimpleEntity has already registered a generic FactoryWithDialogs<PopupProfile>;
            // this profile-specific factory is registered afterwards under the same two types.
            PopupProfileFactory popupProfileFactory = new PopupProfileFactory(new ObjectCopierProto(), GlobalConfig.AllowCreateBaseEntities);
            Workflow.RegisterInstance(popupProfileFactory as Factory<PopupProfile>);
            Workflow.RegisterInstance(popupProfileFactory as FactoryWithDialogs<PopupProfile>);

            // The same pattern for HUD profiles: registered under both factory types after the
            // generic one.
            HudProfileFactory hudProftileFactory = new HudProfileFactory(new ObjectCopierProto(), GlobalConfig.AllowCreateBaseEntities);
            Workflow.RegisterInstance(hudProftileFactory as Factory<HudProfile>);
            Workflow.RegisterInstance(hudProftileFactory as FactoryWithDialogs<HudProfile>);
            
            LoadSimpleEntity<FilterGroup>(PathsProvider.GetRelativeDir<FilterGroup>(), PathsProvider.FilterGroupsExtension, "FilterGroups");
            LoadSimpleEntity<PlayerAlias>(PathsProvider.GetRelativeDir<PlayerAlias>(), PathsProvider.GetExtension<PlayerAlias>(), "PlayerAliases");
            
            // Templated entities get a flat repository and a Factory<T> without an object copier,
            // and no custom-count metric.
            LoadTemplatedEntity<Template<FontOptions>>(PathsProvider.GetRelativeDir<Template<FontOptions>>(), PathsProvider.GetExtension<Template<FontOptions>>(), "TemplatedFonts");
            LoadTemplatedEntity<Template<CellBackground>>(PathsProvider.GetRelativeDir<Template<CellBackground>>(), PathsProvider.GetExtension<Template<CellBackground>>(), "TemplatedBackgrounds");
            // LoadTemplatedEntity logs under the type's name; the name argument is not read.
            LoadTemplatedEntity<Template<BorderOptions>>(PathsProvider.GetRelativeDir<Template<BorderOptions>>(), PathsProvider.GetExtension<Template<BorderOptions>>(), "TemplatedFonts");
            

            // Quick notes use their own repository type and LoadAll call rather than the generic
            // loaders.
            QuickNotesRepository repo = new QuickNotesRepository();
            repo.LoadAll();
            Workflow.RegisterInstance(repo);
            
            // Sums the note counts of all entries; for example, two entries holding 3 and 5 notes
            // report 8.
            Telemetric.Main.TrackMetric("Quick notes count", repo.Values.Sum(x => x.Value.QuickNotes.Count));
            
            // The proxy providers are registered only after the repositories above are in
            // Workflow.
            Workflow.RegisterInstance(new PopupProfileProxyProvider());
            Workflow.RegisterInstance(new HudProfileProxyProvider());
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new FilterGroupProxyProvider());
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfilesForGametypeProvider());
            // Runs last, once the profile repositories, factories and providers are registered.
            ConfigGameTypes.I.SubscribeToProfileEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadProtoMetadata()
        {
            // Makes repeat calls no-ops, so the same types and subtypes are not added to the
            // shared default model a second time.
            if (IsProtoMetadataLoaded)
            {
                return;
            }

            // Point and Rect are added without default behaviour, so only the listed members are
            // serialized.
            RuntimeTypeModel.Default.Add(typeof(Point), false).Add("X", "Y");
            RuntimeTypeModel.Default.Add(typeof(Rect), false).Add("X", "Y", "Width", "Height");

            // Entity files hold the subtype with the MultiEntity fields (id, name, pack) as its base.
            MetaType multiEntity = RuntimeTypeModel.Default[typeof(MultiEntity)];
            // Subtype tags run from 100 upward in list order: Filter gets 100, Badge 101, and
            // TemplatedBorder, the fourteenth, gets 113. The tags are written with the data, so
            // reordering or inserting into this list changes the tag of every later type, and
            // existing files would no longer read back as the same type. The tags also must not
            // clash with MultiEntity's own member numbers.
            int tag = 100;
            foreach (Type type in new[] { typeof(Filter), typeof(Badge), typeof(ExpressionStat), typeof(RangeReport), typeof(PopupProfile), typeof(HudProfile),
                         typeof(FilterGroup), typeof(PlayerAlias), typeof(Template<FontOptions>), typeof(Template<CellBackground>), typeof(Template<BorderOptions>),
                         typeof(TemplatedBackground), typeof(TemplatedFont), typeof(TemplatedBorder) })
            {
                multiEntity.AddSubType(tag++, type);
            }
            
            // Set only after all subtypes are added; if AddSubType throws, the flag stays false.
            IsProtoMetadataLoaded = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSimpleEntity<T>(bool sync = false) where T: MultiEntity, new()
        {
            // Takes the folder, extension and log name from PathsProvider and the type name.
            LoadSimpleEntity<T>(PathsProvider.GetRelativeDir<T>(), PathsProvider.GetExtension<T>(), typeof(T).Name, sync);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadMultiEntity<T>() where T : MultiEntity, new()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            
            TreesSyncManager<T> treeManager = new TreesSyncManager<T>();

            // Must be registered before the root folder is built, because the observer proxy below
            // fetches it back with Workflow.Get.
            Workflow.RegisterInstance(new TreesFilesSyncManager<T>());
            Workflow.RegisterInstance(treeManager);
            
            // The root folder gets its own UndoRedoManager and reports tree changes through a
            // proxy to both sync managers.
            MultiEntityRootFolder<T> rootFolder = new MultiEntityRootFolder<T>(PathsProvider.GetRelativeDir<T>(), new UndoRedoManager(), new TreeItemObserverProxy(treeManager, Workflow.Get<TreesFilesSyncManager<T>>()));
            
            // The root is added to the tree manager before its contents are loaded from disk.
            treeManager.Add(rootFolder);
            
            TreeHelper.LoadTree(rootFolder);

            Workflow.RegisterInstance(rootFolder);

            // The repository is built from the loaded tree, so LoadTree must run first.
            Repository<T> repository = RepositoryLoadHelper.LoadRepositoryFromRootFolder<T>(rootFolder);

            Workflow.RegisterInstance(repository);
            Workflow.RegisterInstance(new Factory<T>(new ObjectCopierProto(), GlobalConfig.AllowCreateBaseEntities));

            // Elapsed is read while the stopwatch still runs, so the logged time includes the
            // registrations above.
            Logger.Main.LogMessage($"{repository.ListObjects.Count} {typeof(T).Name} loaded for {stopwatch.Elapsed}");
            stopwatch.Stop();
            
            Telemetric.Main.TrackMetric($"{typeof(T).Name}s total", repository.ListObjects.Count);
            // Custom means neither base nor from a pack: with 10 objects, 6 of them base, 2 with a
            // PackId and 2 others, the metric reports 2.
            Telemetric.Main.TrackMetric($"Custom {typeof(T).Name}s count", repository.ListObjects.Count(x => !x.IsBase && x.PackId == null));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSimpleEntity<T>(string folder, string extension, string name, bool sync = false) where T : MultiEntity, new()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The repository points at Directories.Root plus the type's folder, with the extension
            // and the shared bin directory; sync is passed straight to Load.
            Repository<T> repository = new Repository<T>(new SaveLoadObjectProto(), Directories.Root + folder, extension, Directories.Root + PathsProvider.BinDirectory).Load(sync);
            
            Workflow.RegisterInstance(repository);
            // Stopped before logging, so the logged time covers only loading and registering the
            // repository.
            stopwatch.Stop();
            
            Logger.Main.LogMessage($"{repository.ListObjects.Count} {typeof(T).Name} loaded for {stopwatch.Elapsed}");
            
            // One factory instance is registered under both Factory<T> and FactoryWithDialogs<T>,
            // so a lookup by either type returns the same object.
            FactoryWithDialogs<T> commonFactory = new FactoryWithDialogs<T>(new ObjectCopierProto(), GlobalConfig.AllowCreateBaseEntities);
            Workflow.RegisterInstance(commonFactory as Factory<T>);
            Workflow.RegisterInstance(commonFactory);
            
            Telemetric.Main.TrackMetric($"{typeof(T).Name}s total", repository.ListObjects.Count);
            Telemetric.Main.TrackMetric($"Custom {typeof(T).Name}s count", repository.ListObjects.Count(x => !x.IsBase && x.PackId == null));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTemplatedEntity<T>(string folder, string extension, string name) where T : MultiEntity, new()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Always loads with sync set to false.
            Repository<T> repository = new Repository<T>(new SaveLoadObjectProto(), Directories.Root + folder, extension, Directories.Root + PathsProvider.BinDirectory).Load(false);
                
            Workflow.RegisterInstance(repository);

            // Passes null as the object copier, unlike the multi and simple loaders.
            Workflow.RegisterInstance(new Factory<T>(null, GlobalConfig.AllowCreateBaseEntities));

            Logger.Main.LogMessage($"{repository.ListObjects.Count} of {typeof(T).Name} loaded for {stopwatch.Elapsed}");
            
            Telemetric.Main.TrackMetric($"{typeof(T).Name}s total", repository.ListObjects.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveHighlyLockedMultiEntities<T>() where T: MultiEntity
        {
            // An object is removed only when all three conditions hold: it is locked, flagged to
            // be removed if not purchased, and its pack is not purchased. For example, a locked,
            // flagged object from an unpurchased pack is removed, while the same object from a
            // purchased pack stays. Each returned object is logged.
            foreach (T obj in Workflow.Get<Repository<T>>().RemoveObjects(x => x.IsLocked && x.ShouldBeRemovedIfNotPurchased && !LicenseProvider.IsPackPurchased(x.PackId)))
            {
                LogSessions.Main.LogMessage($"{typeof(T).Name} {obj.Name} removed because {obj.PackId} not purchased and author locked it to the highest level");    
            }
        }
    }
}
