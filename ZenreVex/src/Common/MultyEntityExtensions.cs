/*
 * Looks up, saves and names MultiEntity objects by integer id through the Repository<T> that
 * Workflow.Get returns for each entity type. Filters also have a shortcut through a static lazy
 * repository, which is fetched from Workflow on first use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// Resolved on the first GetFilter call and kept in this static field from then on.
        /// </summary>
        public static Lazy<Repository<Model.Filter>> FiltersRep = new Lazy<Repository<Model.Filter>>(Workflow.Get<Repository<Model.Filter>>); 

        /// <summary>
        /// An id counts as valid when the repository returns a non-null object for it.
        /// </summary>
        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().GetById(id) != null;
        }

        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().GetById(id);
        }

        public static Filter GetFilter(this int id)
        {
            return FiltersRep.Value.GetById(id);
        }

        public static T SaveEntity<T>(this T obj) where T : MultiEntity
        {
            Workflow.Get<Repository<T>>().SaveObject(obj);
            return obj;
        }

        public static string GetEntityTypeName<T>(this T obj) where T : MultiEntity
        {
            return "not implemented";
        }

        public static IEnumerable<T> GetEntities<T>(this System.Collections.Generic.IEnumerable<int> en) where T : MultiEntity
        {
            return en.Select(x => x.GetEntity<T>()).NotNull();
        }

        /// <summary>
        /// Select is deferred, so each enumeration looks the ids up again through the cached Filter
        /// repository.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Filter> GetFilters(this IEnumerable<int> en)
        {
            return en.Select(x => x.GetFilter());
        }

        /// <summary>
        /// Appends the lowest free counter starting at 1: with "Base1" already taken, "Base"
        /// becomes "Base2". Only names in the repository's ListObjects are checked.
        /// </summary>
        public static string CreateCloneName<T>(this T baseEntity) where T : MultiEntity
        {
            var rep = Workflow.Get<Repository<T>>();
            var name = baseEntity.Name;
            int i = 1;
            string resName = name + i;
            while(rep.ListObjects.Any(x => x.Name == resName))
            {
                i++;
                resName = name + i;
            }

            return resName;
        }

        /// <summary>
        /// A given name overrides the entity's own name, and locked entities get the locked
        /// extension for T.
        /// </summary>
        public static string GetFileName<T>(this T entity, string name = null) where T : MultiEntity
        {
            return SavingByNameIdService.GetFileName(name ?? entity.Name, entity.Id, entity.IsLocked ? PathsProvider.GetExtensionLocked<T>() : PathsProvider.GetExtension<T>());
        }
    }
}
