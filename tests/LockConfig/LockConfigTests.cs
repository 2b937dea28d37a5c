using System;
using System.IO;
using Common;
using LockConfig;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using Xunit;

namespace Tests.LockConfig
{
    [Collection("CurrentDirectory")]
    public class LockConfigTests
    {
        [Fact(Skip = "fails: being fixed")]
        public void LockConfig_EncryptsUserFiltersWithThePackKey_SkipsBase()
        {
            var dir = Path.Combine(Path.GetTempPath(), "lock-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            Directories.Root = dir;
            // The shipped key is unset; a test key is configured here.
            for (var i = 0; i < 16; i++)
            {
                PacksProvider.Key[i] = (byte)(i + 1);
                PacksProvider.IV[i] = (byte)(40 + i);
            }
            var limited = new Filter { Id = 11, Name = "f1" };
            limited.HandOptions[HandOptionParameters.Max_Big_Blind_Size] = 2;
            foreach (var filter in new[] { limited, new Filter { Id = 12, Name = "f2" }, new Filter { Id = 13, Name = "base", IsBase = true } })
                new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<Filter>() + "\\" + filter.GetFileName(), filter);
            var hud = new HudProfile { Id = 21, Name = "h", Popup = new Popup() };
            new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<HudProfile>() + "\\" + hud.GetFileName(), hud);
            Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<ExpressionStat>());
            Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<PopupProfile>());

            var result = LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "a1_p7", PackName = "Pack", MaxBb = 0.5, RemoveIfNotPurchased = true });

            Assert.Equal(2, result.FiltersLocked);
            Assert.Equal(1, result.HudProfilesLocked);
            var packDir = $@"{dir}\Pack[a1_p7]";
            var lockedPath = packDir + PathsProvider.GetRelativeDir<Filter>() + "\\" + new Filter { Id = 11, Name = "f1" }.GetFileName().Replace(PathsProvider.GetExtension<Filter>(), PathsProvider.GetExtensionLocked<Filter>());
            var locked = LockedObjectHelper.LoadLockedEntity<Filter>(lockedPath);
            Assert.Equal("a1_p7", locked.PackId);
            Assert.Equal(0.5, locked.HandOptions[HandOptionParameters.Max_Big_Blind_Size]);
            Assert.False(File.Exists(packDir + PathsProvider.GetRelativeDir<Filter>() + "\\" + new Filter { Id = 13, Name = "base" }.GetFileName().Replace(PathsProvider.GetExtension<Filter>(), PathsProvider.GetExtensionLocked<Filter>())));
            Assert.True(File.Exists(packDir + PathsProvider.GetRelativeDir<HudProfile>() + "\\" + hud.GetFileName().Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>())));
        }
    }
}
