/*
 * Builds a locked content pack from the local filters, expression stats, HUD profiles and popup
 * profiles. LockConfig first wipes the pack folder under the current directory, then handles the
 * four kinds in turn with one pattern: find every file of that kind recursively, load it, skip
 * unusable or repeated entries, stamp it with the pack id and name plus the chosen options, and
 * write it under the pack folder. Filters and expression stats are always encrypted with
 * PacksProvider's key and IV. HUDs and popups are encrypted only when RemoveIfNotPurchased is set.
 * The number of items written for each kind comes back in a LockConfigResult.
 */
using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LockConfig
{
    public class LockConfigHelper
    {
        /// <summary>
        /// Runs the whole export in one synchronous call and throws on any I/O or load failure.
        /// Files already written stay on disk when it throws, because the folder is only cleared at
        /// the start.
        /// </summary>
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // Each kind gets its own subfolder under the pack root. For example, PackName "Pro"
            // and PackId "a1_p7" give a root of "<current dir>\Pro[a1_p7]", and the relative dir
            // for the type is appended to that root.
            var expressionStatsOutputDir = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]{PathsProvider.GetRelativeDir<ExpressionStat>()}";
            var filtersOutputDir = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]{PathsProvider.GetRelativeDir<Filter>()}";
            var hudsOutputDir = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]{PathsProvider.GetRelativeDir<HudProfile>()}";
            var popupsOutputDir = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]{PathsProvider.GetRelativeDir<PopupProfile>()}";

            // preperation: delete old values
            var directoryToDelete = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]";
            // Removes the entire pack root so that a rerun never mixes output from an earlier run.
            // Only the filters folder is created up front; the other folders are created per file
            // just before each write.
            DirectoryHelper.DeleteIfExists(directoryToDelete);
            // ModelModule.LoadProtoMetadata below is called once, before any file is loaded or
            // serialized.
            DirectoryHelper.CreateIfNotExists(filtersOutputDir);

            // writing config
            ModelModule.LoadProtoMetadata();

            // filters
            var filtersLocked = 0;
            // Ids already exported. When two files hold the same Id, the first one returned by
            // Directory.GetFiles is kept and the later ones are skipped.
            var addedFilters = new HashSet<int>();
            var filterFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), $"*{PathsProvider.GetExtension<Filter>()}", SearchOption.AllDirectories);
            foreach (var filterFile in filterFiles)
            {
                var filterProfile = new SaveLoadObjectProto().LoadObject<Filter>(filterFile);
                // A null load, a base item or an item that is already locked is not exported, so
                // locking an existing pack again does not copy its contents.
                if (filterProfile == null || filterProfile.IsBase || filterProfile.IsLocked || addedFilters.Contains(filterProfile.Id))
                    continue;
                // Stamping the pack onto the object must happen before serialization, because the
                // encrypted bytes are taken from this same object.
                filterProfile.PackId = options.PackId;
                filterProfile.PackName = options.PackName;

                if (options.HideFiltersInEditor)
                    filterProfile.IsHiddenInEditor = true;
                // A null option leaves the filter's existing hand option untouched. MaxBuyIn is
                // written under the Max_Blind_Size key.
                if (options.MaxBb != null)
                    filterProfile.HandOptions[HandOptionParameters.Max_Big_Blind_Size] = options.MaxBb.Value;
                if (options.MaxBuyIn != null)
                    filterProfile.HandOptions[HandOptionParameters.Max_Blind_Size] = options.MaxBuyIn.Value;
                if (options.HideAutoDescriptions)
                    filterProfile.IsAutoDescriptionHidden = true;

                // The source file's path below the filters source dir is mirrored under
                // filtersOutputDir, with the locked extension.
                var outputFileName = GetEncryptedFileName<Filter>(filterFile, filtersOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileName));

                // The object is serialized to protobuf bytes and encrypted with the shared pack
                // key and IV, and the result is written as the whole file.
                File.WriteAllBytes(outputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filterProfile), PacksProvider.Key, PacksProvider.IV));

                addedFilters.Add(filterProfile.Id);
                filtersLocked++;
            }

            // expression stats
            var expressionsStatsLocked = new List<int>();
            // Same pattern as filters, except that a list of ids serves as both the duplicate
            // guard and the counter for the result.
            var expressionStatFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), $"*{PathsProvider.GetExtension<ExpressionStat>()}", SearchOption.AllDirectories);
            foreach (var expressionStatFile in expressionStatFiles)
            {
                var expressionStats = new SaveLoadObjectProto().LoadObject<ExpressionStat>(expressionStatFile);
                if (expressionStats == null || expressionStats.IsBase || expressionStats.IsLocked || expressionsStatsLocked.Contains(expressionStats.Id))
                    continue;
                if (!expressionsStatsLocked.Contains(expressionStats.Id))
                {
                    expressionStats.PackId = options.PackId;
                    expressionStats.PackName = options.PackName;
                    if (options.HideExpressionStatsInEditor)
                        expressionStats.IsHiddenInEditor = true;

                    var outputFileName = GetEncryptedFileName<ExpressionStat>(expressionStatFile, expressionStatsOutputDir);
                    DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileName));
                    File.WriteAllBytes(outputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(expressionStats), PacksProvider.Key, PacksProvider.IV));

                    // Each Id is added only after its file is written, so the count covers only
                    // files written successfully.
                    expressionsStatsLocked.Add(expressionStats.Id);
                }
            }

            // huds
            var hudsLocked = 0;
            var hudProfiles = new HashSet<int>();
            var hudFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), $"*{PathsProvider.GetExtension<HudProfile>()}", SearchOption.AllDirectories);
            foreach (var hudFile in hudFiles)
            {
                var hudProfile = new SaveLoadObjectProto().LoadObject<HudProfile>(hudFile);
                if (hudProfile == null || hudProfile.IsBase || hudProfile.IsLocked || hudProfiles.Contains(hudProfile.Id))
                    continue;
                hudProfile.PackId = options.PackId;
                hudProfile.PackName = options.PackName;

                // Hiding the whole HUD in the editor takes precedence. Display options on cells
                // and stat page items are hidden only when the HUD itself stays visible.
                if (options.HideHudsPopupsInEditor)
                    hudProfile.IsHiddenInEditor = true;
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    hudProfile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    hudProfile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                // Mirrors the source path under hudsOutputDir. The extension stays the same unless
                // it is swapped below.
                var outputFileName = hudFile.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudsOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileName));
                if (options.RemoveIfNotPurchased)
                {
                    // The flag is set before serialization so that it is stored in the encrypted
                    // file. Without RemoveIfNotPurchased the HUD is saved through SaveObject under
                    // its normal extension.
                    hudProfile.ShouldBeRemovedIfNotPurchased = true;
                    outputFileName = outputFileName.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                    File.WriteAllBytes(outputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(hudProfile), PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(outputFileName, hudProfile);

                // The HashSet stops later files with the same Id from being written again and
                // counted twice.
                hudProfiles.Add(hudProfile.Id);
                hudsLocked++;
            }

            // popups
            var popupsLocked = 0;
            // Popups go through exactly the same steps as HUDs, using the popup source dir, output
            // dir and extensions.
            var popupProfiles = new HashSet<int>();
            var popupFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), $"*{PathsProvider.GetExtension<PopupProfile>()}", SearchOption.AllDirectories);
            foreach (var popupFile in popupFiles)
            {
                var popupProfile = new SaveLoadObjectProto().LoadObject<PopupProfile>(popupFile);
                if (popupProfile == null || popupProfile.IsBase || popupProfile.IsLocked || popupProfiles.Contains(popupProfile.Id))
                    continue;
                popupProfile.PackId = options.PackId;
                popupProfile.PackName = options.PackName;

                if (options.HideHudsPopupsInEditor)
                    popupProfile.IsHiddenInEditor = true;
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    popupProfile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    popupProfile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                var outputFileName = popupFile.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupsOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileName));
                if (options.RemoveIfNotPurchased)
                {
                    popupProfile.ShouldBeRemovedIfNotPurchased = true;
                    outputFileName = outputFileName.Replace(PathsProvider.GetExtension<PopupProfile>(), PathsProvider.GetExtensionLocked<PopupProfile>());
                    File.WriteAllBytes(outputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(popupProfile), PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(outputFileName, popupProfile);

                popupProfiles.Add(popupProfile.Id);
                popupsLocked++;
            }

            // Each count is the number of items written, not the number of files found. Skipped
            // null, base, locked or duplicate items are not included.
            return new LockConfigResult
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudsLocked,
                PopupProfilesLocked = popupsLocked,
                ExpressionStatsLocked = expressionsStatsLocked.Count
            };
        }

        /// <summary>
        /// Maps a source file path to its locked output path for one entity type.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            // Both replacements are plain substring replacements over the whole path, not anchored
            // to its start or end. For example, "<source dir>\sub\f<ext>" becomes
            // "<outputDir>\sub\f<locked ext>".
            return initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir).Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }
}
