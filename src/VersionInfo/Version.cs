namespace Quest.ZendeRel.VersionInfo
{
    /// <summary>
    /// These members are const, so their values are copied into every assembly that references them
    /// at compile time. Rebuild those assemblies after changing any value here.
    /// </summary>
    public static class Version
    {
        public const string Company = "Quest Software";
        public const string Copyright = "© 2013 Quest Software, Inc. ALL RIGHTS RESERVED.";
        public const string ProductName = @"ZendeRel";
		public const string ProductVersion = @"3.6.0.21";
        public const string Title = @"";
        public const string Trademark = @"";
        public const string Description = "";
        public const string Culture = "";
        public const bool IsProVersion = true;

        public const string ProductUpdateURL = @"http://downloads.example/product/update.xml";
        public const string BrandName = @"Quest Software";
        public const string ProductLink = @"http://product.example/";
        public const string DownloadsLink = @"http://product.example/downloads.jspa";
        public const string PowerPackVersion = @"2.4";
        public const string ChartPresetsVersion = @"1.0";
    }
}
