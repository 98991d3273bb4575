/*
 * Tests that loading an assembly by simple name finds a Name.dll beside the application and a bare
 * file in the working directory, and that a missing or unreadable file ends in
 * FileNotFoundException. The static constructor creates the resolver by reflection before any test
 * runs, and Save writes the small assemblies the tests load.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;

namespace HmMarkdownSimpleServer.Tests
{
    public class DllAssemblyResolverTests
    {
        static DllAssemblyResolverTests()
        {
            Activator.CreateInstance(Type.GetType("HmMarkdownSimpleServer.DllAssemblyResolver, HmMarkdownSimpleServer"));
        }

        private static string Save(string name, string path)
        {
            // The assembly holds one empty module and no types, so only its name matters to the
            // loader.
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name), typeof(object).Assembly);
            builder.DefineDynamicModule(name);
            builder.Save(path);
            // The full path is returned because Location is compared as an absolute path.
            return Path.GetFullPath(path);
        }

        [Fact]
        public void LoadsNameDllBesideTheAssembly()
        {
            var path = Save("Beside", Path.Combine(AppContext.BaseDirectory, "Beside.dll"));
            // The example runs outside the test host, whose own resolver would find Beside.dll first.
            var start = new ProcessStartInfo("dotnet", "Example.dll Beside") { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
            // Trim drops the newline that WriteLine appends.
            Assert.Equal("Beside: " + path, Process.Start(start).StandardOutput.ReadToEnd().Trim());
        }

        [Fact]
        public void LoadsBareNameFromWorkingDirectory()
        {
            // The file is named Bare with no extension and is written relative to the working
            // directory.
            var path = Save("Bare", "Bare");
            Assert.Equal(path, Assembly.Load("Bare").Location);
        }

        [Fact]
        public void MissingOrBadFileEndsInFileNotFound()
        {
            // Garbage.dll exists but is not a valid image, yet the test still expects
            // FileNotFoundException and not a format error.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Garbage.dll"), "not an assembly");
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("Missing"));
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("Garbage"));
        }
    }
}
