using System.Reflection;
using Renbelix.Install;
using Xunit;

namespace Renbelix.Tests
{
	public class InstallTests
	{
		/// <summary>
		/// The global assembly cache takes only strong-named assemblies
		/// </summary>
		[Fact]
		public void ShellInstallerPutsOnlyStrongNamedAssembliesInTheGlobalCache()
		{
			foreach (Assembly assembly in new ShellInstaller().GacAssemblies)
				Assert.Equal(8, assembly.GetName().GetPublicKeyToken().Length);
		}
	}
}
