using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.CompositeEvents;
using Npgsql;
using ProtoBuf;
using Xunit;

namespace Tests.Common
{
    [ProtoContract]
    public class SavedItem
    {
        [ProtoMember(1)] public string Name { get; set; }
        [ProtoMember(2)] public List<int> Values { get; set; }
    }

    public class PersistenceTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory("common-").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        public static IEnumerable<object[]> Services() =>
            new[] { new object[] { new SaveLoadObjectXML() }, new object[] { new SaveLoadObjectJson() }, new object[] { new SaveLoadObjectProto() } };

        [Theory]
        [MemberData(nameof(Services))]
        public void SavedObject_LoadsBackEqual_AndMissingOrBrokenFileGivesNull(SaveLoadObjectBase service)
        {
            var path = Path.Combine(dir, "sub", "item.dat");
            service.SaveObject(path, new SavedItem { Name = "a", Values = new List<int> { 1, 2 } });

            var loaded = service.LoadObject<SavedItem>(path);

            Assert.Equal("a", loaded.Name);
            Assert.Equal(new[] { 1, 2 }, loaded.Values);
            Assert.Null(service.TryLoadObject<SavedItem>(Path.Combine(dir, "missing.dat")));
            File.WriteAllBytes(path, new byte[] { 0xff, 0xff, 0xff });
            Assert.Null(service.TryLoadObject<SavedItem>(path));
        }

        [Fact]
        public void NameIdPath_ReplacesRestrictedCharsAndAddsId()
        {
            Assert.Equal(@"C:\data\a_b[7].json", SavingByNameIdService.GetPath(@"C:\data", "a/b", 7, ".json"));
            Assert.Equal("a_b[7].json", SavingByNameIdService.GetFileName("a/b", 7, ".json"));
        }

        [Fact]
        public void ProtoClone_IsDeepCopy()
        {
            var source = new SavedItem { Name = "a", Values = new List<int> { 1 } };

            var clone = new ObjectCopierProto().Clone(source);
            clone.Values.Add(2);

            Assert.Equal("a", clone.Name);
            Assert.Single(source.Values);
        }

        [Fact]
        public void SerializableDictionary_RoundTripsAsXml()
        {
            var path = Path.Combine(dir, "dict.xml");
            new SaveLoadObjectXML().SaveObject(path, new SerializableDictionary<string, int> { ["a"] = 1, ["b"] = 2 });

            var loaded = new SaveLoadObjectXML().LoadObject<SerializableDictionary<string, int>>(path);

            Assert.Equal(2, loaded["b"]);
            Assert.Equal(2, loaded.Count);
        }
    }

    public class FileHelperTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory("files-").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void RestrictedChars_BecomeUnderscores() =>
            Assert.Equal("a_b_c_d_", FileHelper.ReplaceRestrictedCharsInFileName("a/b:c*d?"));

        [Fact]
        public void FindFileName_FindsTheFileOfTheIdWithTheExtension()
        {
            File.WriteAllText(Path.Combine(dir, "old name[7].hprofile"), "");
            File.WriteAllText(Path.Combine(dir, "other[8].hprofile"), "");

            Assert.Equal(Path.Combine(dir, "old name[7].hprofile"), FileHelper.FindFileName("[7]", ".hprofile", dir));
            Assert.Null(FileHelper.FindFileName("[7]", ".fgroup", dir));
        }

        [Fact]
        public void SafeLoad_FallsBackToTheTmpCopy()
        {
            var path = Path.Combine(dir, "notes");
            FileHelper.SafeWrite(path, p => File.WriteAllText(p, "saved"));
            File.Move(path, path + ".tmp");
            var read = new List<string>();

            FileHelper.SafeLoad(path, p => { if (!File.Exists(p)) return false; read.Add(File.ReadAllText(p)); return true; });

            Assert.Equal(new[] { "saved" }, read);
        }

        [Fact]
        public void XmlFormat_IsKnownByExtensionOrFirstLine()
        {
            var xml = Path.Combine(dir, "a.cg");
            var other = Path.Combine(dir, "b.cg");
            File.WriteAllText(xml, "\n  \n<?xml version=\"1.0\"?>\n<a/>");
            File.WriteAllText(other, "{}");

            Assert.True(FileHelper.IsInXmlFormat(xml));
            Assert.False(FileHelper.IsInXmlFormat(other));
        }
    }

    public class StreamFramingTests
    {
        [Fact]
        public void LengthPrefixedBytes_ReadBack()
        {
            var stream = new MemoryStream();
            stream.WriteWithLengthPrefix(new byte[] { 1, 2, 3 });
            stream.WriteWithLengthPrefix(new byte[] { 4 });
            stream.Position = 0;

            var first = stream.ReadBytesByChunks(2, stream.ReadLengthPrefix());
            var second = stream.ReadBytesByChunks(2, stream.ReadLengthPrefix());

            Assert.Equal(new byte[] { 1, 2, 3 }, first);
            Assert.Equal(new byte[] { 4 }, second);
            Assert.Throws<InvalidOperationException>(() => stream.ReadLengthPrefix());
        }
    }

    public class DateAndValueExtensionsTests
    {
        [Fact]
        public void DateRange_EndsAreInclusive()
        {
            var range = new DateRange(new DateTime(2024, 1, 1), new DateTime(2024, 1, 3));

            Assert.True(range.Intersects(new DateTime(2024, 1, 3), new DateTime(2024, 1, 5)));
            Assert.False(range.Intersects(new DateTime(2024, 1, 4), new DateTime(2024, 1, 5)));
            Assert.Equal(2, range.TimeSpan.TotalDays);
        }

        [Fact]
        public void StartOfWeek_GivesMidnightOfTheWeeksFirstDay()
        {
            Assert.Equal(new DateTime(2024, 1, 1), new DateTime(2024, 1, 3, 15, 0, 0).StartOfWeek(DayOfWeek.Monday));
            Assert.Equal(new DateTime(2024, 1, 1), new DateTime(2024, 1, 7).StartOfWeek(DayOfWeek.Monday));
        }

        [Fact]
        public void CardChars_AreCaseSensitive()
        {
            Assert.True('T'.IsCardRank());
            Assert.False('t'.IsCardRank());
            Assert.True('h'.IsCardSuit());
            Assert.False('H'.IsCardSuit());
        }

        [Fact]
        public void Penult_IsTheLastButOne() => Assert.Equal("b", new[] { "a", "b", "c" }.Penult());
    }

    public class ServerConnectionTests
    {
        [Fact]
        public void Open_ConnectsToPostgreSql()
        {
            var settings = Environment.GetEnvironmentVariable("ZENREVEX_PG");
            if (string.IsNullOrEmpty(settings))
            {
                Assert.False(Environment.GetEnvironmentVariable("CI") == "true", "ZENREVEX_PG is not set");
                return;
            }
            var builder = new NpgsqlConnectionStringBuilder(settings);
            var connection = new ServerConnection { Host = builder.Host, Port = builder.Port, User = builder.Username, Password = builder.Password };

            using (var conn = connection.Open("postgres"))
            using (var command = new NpgsqlCommand("select 1", conn))
                Assert.Equal(1, command.ExecuteScalar());
        }
    }

    public class WorkflowTests
    {
        public interface IService { }
        public class Service : IService { }
        public class Settings { }

        [Fact]
        public void Get_IsKeyedByTheRegisteredType()
        {
            var service = new Service();
            Workflow.RegisterInstance<IService>(service);

            Assert.Same(service, Workflow.Get<IService>());
            Assert.Null(Workflow.Get<Service>());
        }

        [Fact]
        public void CommonModule_KeepsSubscriptionsMadeBeforeIt()
        {
            Settings received = null;
            Workflow.EventAggregator.GetEvent<SingletonChanged<Settings>>().Subscribe(x => received = x);

            new CommonModule().Initialize(null);
            var settings = new Settings();
            Workflow.EventAggregator.GetEvent<SingletonChanged<Settings>>().Publish(settings);

            Assert.Same(settings, received);
        }
    }

    public class ExternalExeTests
    {
        [Fact]
        public void NonZeroExitCode_Throws()
        {
            Assert.Equal("hi", ExternalExeHelper.Execute("/bin/sh", "-c \"echo hi\"").Trim());
            Assert.Throws<InvalidOperationException>(() => ExternalExeHelper.Execute("/bin/sh", "-c \"exit 3\""));
        }
    }
}
