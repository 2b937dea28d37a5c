/*
 * Recognizes hand-history files by a .txt or .xml ending and holds the matching filter pattern
 * list.
 */
using System;
using Gurock.SmartInspect;
using Common;


namespace ZenreVex.ParseAndProcess;

public class HhFileFormatHelper
{
    public static readonly string SupportedFormatsString;

    public static bool HasSupportedHhFileFormat(string filePath)
    {
        // EndsWith here is case-sensitive, so "H.TXT" is rejected.
        return filePath.EndsWith(".txt") || filePath.EndsWith(".xml");
    }
    static HhFileFormatHelper()
    {
        SupportedFormatsString = "*.txt, *.xml";
    }
}
