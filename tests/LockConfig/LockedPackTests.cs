using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ClientServerCommon;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;

namespace Tests.LockConfig
{
    public class LockedPackTests
    {
        [Fact]
        public void LockedEntityIsWrittenAndReadOnlyWithAConfiguredKey()
        {
            var dir = Path.Combine(Path.GetTempPath(), "zv-pack-" + Guid.NewGuid().ToString("N"));
            var alias = new PlayerAlias { Id = 4, Name = "a", Players = new List<NicknameRoom> { new NicknameRoom { Nickname = "p" } } };

            // The shipped setting has no key: nothing is encrypted with an invented one.
            Assert.Null(PacksProvider.Key);
            Assert.Equal("No key is configured.", Assert.Throws<CryptographicException>(() => LockedObjectHelper.SaveLockedEntity(alias, dir)).Message);

            ConfigPacks.I.Key = SymmetricCryptHelper.CreateKey();
            ConfigPacks.I.IV = SymmetricCryptHelper.CreateKey();
            var loaded = LockedObjectHelper.DecryptAndLoad<PlayerAlias>(LockedObjectHelper.SaveLockedEntity(alias, dir));

            Assert.True(loaded.IsLocked);
            Assert.Equal("p", loaded.Players[0].Nickname);
        }
    }
}
