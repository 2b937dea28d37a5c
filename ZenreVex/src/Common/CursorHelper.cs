#region

using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

#endregion

namespace ZenreVex.Common
{
    /// <summary>
    /// Builds cursors from icon resources by rewriting the icon header into cursor format.
    /// </summary>
    public class CursorHelper 
    {
        private static Cursor _handCursor;

        public static Cursor HandCursor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                
                if (_handCursor == null)
                {
                    // Loaded once from the working directory and then cached; the file must sit
                    // there at first use.
                    _handCursor = new Cursor(System.Environment.CurrentDirectory + "\\Cursor1.cur");
                }

                return _handCursor;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream GetCursorFromICO(Uri uri, byte hotspotx, byte hotspoty)
        {
            // get the icon from the file and extract the bytes of the image info.
            // the values are from: http://en.wikipedia.org/wiki/ICO_(icon_image_file_format)

            StreamResourceInfo iconIcoInfo = Application.GetResourceStream(uri);
            Stream iconIconIcoSream = iconIcoInfo.Stream;


            var data = new byte[iconIconIcoSream.Length];
            do
            {
                // A single Read call is made, and its return value is not checked.
                iconIconIcoSream.Read(data, 0, (int)iconIconIcoSream.Length);
            } while (false);

            // convert to cur image stream
            var cursor = new MemoryStream();

            // Byte 2 holds the image type: 1 for an icon, 2 for a cursor. In a cursor the first
            // directory entry keeps the hotspot X at offset 10 and Y at offset 12.
            data[2] = 2;
            data[10] = hotspotx;
            data[12] = hotspoty;
            cursor.Write(data, 0, (int)iconIconIcoSream.Length);
            cursor.Position = 0;
            return cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream GetCURFromICOAlternativeMethod(Uri uri, byte hotspotx, byte hotspoty)
        {
            StreamResourceInfo iconIcoInfo = Application.GetResourceStream(uri);
            Stream iconIconIcoSream = iconIcoInfo.Stream;

            var data = new byte[iconIconIcoSream.Length];

            var writer = new MemoryStream();

            // 1. write ico format to cur
            writer.WriteByte(0);
            writer.WriteByte(0);
            writer.WriteByte(2);
            writer.WriteByte(0);
            // Image count of 1, so only the first image of the icon is kept.
            writer.WriteByte(1);
            writer.WriteByte(0);

            // 2. copy the first four bytes of the directory entry
            iconIconIcoSream.Position = 6;
            iconIconIcoSream.Read(data, 0, 4);
            writer.Write(data, 0, 4);

            // 3. write hotspots
            writer.WriteByte(hotspotx);
            writer.WriteByte(0);
            writer.WriteByte(hotspoty);
            writer.WriteByte(0);

            // 4. move position to past hotspots and write the remaining
            // data in the original icon stream
            iconIconIcoSream.Position += 4;
            // Six header bytes, four copied entry bytes and four skipped planes/bit-count bytes
            // give 14 bytes that are already handled.
            int newdata = (int)iconIconIcoSream.Length - 14;
            iconIconIcoSream.Read(data, 0, newdata);
            writer.Write(data, 0, newdata);

            // seek to the beginning of the writer stream before returning it
            writer.Position = 0;

            return writer;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Cursor GetCursorFromUri(string uriPath)
        {
            // A hotspot of 15,15 is the center of a 32-pixel image.
            var hotspotX = (byte)15;
            var hotspotY = (byte)15;
            return new Cursor(GetCURFromICOAlternativeMethod(new Uri(uriPath), hotspotX, hotspotY));
        }
    }
}
