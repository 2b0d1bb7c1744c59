using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ProductVersion = Quest.ZendeRel.VersionInfo.Version;

[assembly: AssemblyTitle("ScriptRunner")]
[assembly: AssemblyCompany(ProductVersion.Company)]
[assembly: AssemblyProduct(ProductVersion.ProductName)]
[assembly: AssemblyCopyright(ProductVersion.Copyright)]
[assembly: AssemblyVersion(ProductVersion.ProductVersion)]
[assembly: AssemblyFileVersion(ProductVersion.ProductVersion)]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("ScriptRunner.Tests")]
