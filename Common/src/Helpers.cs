using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Newtonsoft.Json;

namespace Common
{
    public static class ProtoHelper
    {
        public static byte[] SerializeToBytes<T>(this T obj)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(this byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                return ProtoBuf.Serializer.Deserialize<T>(stream);
        }

        /// <summary>The protobuf bytes as Base64 text, e.g. for a command line.</summary>
        public static string SerializeToString<T>(T obj) => Convert.ToBase64String(SerializeToBytes(obj));

        /// <summary>The object with a base-128 length prefix and the given field number, as ProtoBuf.Serializer.SerializeWithLengthPrefix writes it.</summary>
        public static byte[] SerializeWithLengthPrefix<T>(T obj, int fieldNumber)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.SerializeWithLengthPrefix(stream, obj, ProtoBuf.PrefixStyle.Base128, fieldNumber);
                return stream.ToArray();
            }
        }
    }

    public static class JsonHelper
    {
        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj, Formatting.Indented);
    }

    public static class IdHelper
    {
        /// <summary>A new random positive id.</summary>
        public static int GenerateUniqueId()
        {
            int id;
            while ((id = ToInt(Guid.NewGuid())) == 0) { }
            return id;
        }

        /// <summary>The smallest positive short not in usedIds.</summary>
        public static short GenerateUniqueShortId(List<short> usedIds)
        {
            short id = 1;
            while (usedIds.Contains(id)) id++;
            return id;
        }

        /// <summary>A positive int made from the guid's first four bytes.</summary>
        public static int ToInt(Guid guid) => BitConverter.ToInt32(guid.ToByteArray(), 0) & int.MaxValue;
    }

    public class MemoryProvider
    {
        /// <summary>The process's private memory in MB.</summary>
        public double GetUsedMemory() => Process.GetCurrentProcess().PrivateMemorySize64 / 1048576d;

        /// <summary>The physical memory still free in MB.</summary>
        public double GetAvailableMemoryMb()
        {
            var info = GC.GetGCMemoryInfo();
            return (info.TotalAvailableMemoryBytes - info.MemoryLoadBytes) / 1048576d;
        }
    }

    public interface IGCNotifierObserver
    {
        void OnFullGCApproach();
        void OnFullGCCompleted();
    }

    /// <summary>Tells the observer about full garbage collections until disposed.</summary>
    public class GCNotifier : IDisposable
    {
        volatile bool disposed;

        public GCNotifier(IGCNotifierObserver observer)
        {
            GC.RegisterForFullGCNotification(10, 10);
            new Thread(() =>
            {
                while (!disposed)
                {
                    if (GC.WaitForFullGCApproach(1000) == GCNotificationStatus.Succeeded) observer.OnFullGCApproach();
                    if (GC.WaitForFullGCComplete(1000) == GCNotificationStatus.Succeeded) observer.OnFullGCCompleted();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            disposed = true;
            GC.CancelFullGCNotification();
        }
    }

    /// <summary>Calls Action every periodMs milliseconds from construction on.</summary>
    public abstract class ActionTimer : IDisposable
    {
        readonly Timer timer;

        protected ActionTimer(int periodMs)
        {
            timer = new Timer(_ => Action(), null, periodMs, periodMs);
        }

        public abstract void Action();

        public void Dispose() => timer.Dispose();
    }

    public static class WindowsRolesHelper
    {
        public static bool IsAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    public static class WebBrowserHelper
    {
        public static void OpenUrl(string url, Gurock.SmartInspect.Session log = null)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                log?.LogException("in OpenUrl " + url, ex);
            }
        }
    }

    /// <summary>Attribute values of enum members, looked up once per member.</summary>
    public class EnumAttributesCache<TEnum, TAttribute> where TEnum : struct, Enum where TAttribute : Attribute
    {
        readonly Dictionary<TEnum, TAttribute> values = new Dictionary<TEnum, TAttribute>();

        /// <summary>The member's attribute, or null when it has none.</summary>
        public TAttribute GetValue(TEnum value)
        {
            lock (values)
            {
                if (!values.TryGetValue(value, out var attribute))
                    values.Add(value, attribute = (TAttribute)typeof(TEnum).GetField(value.ToString())?
                        .GetCustomAttributes(typeof(TAttribute), false).FirstOrDefault());
                return attribute;
            }
        }
    }
}
