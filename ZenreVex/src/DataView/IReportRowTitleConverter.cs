namespace ZenreVex.DataView
{
    public interface IReportRowTitleConverter
    {
        string Convert(object rowTitle);

        bool CanConvert(object rowTitle);
    }
}
