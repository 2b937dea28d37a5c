namespace ZenreVex.Model
{
    /// <summary>Program-wide switches; base (shipped) entities are created only where AllowCreateBaseEntities is set.</summary>
    public static class GlobalConfig
    {
        public static bool AllowCreateBaseEntities;
    }
}
