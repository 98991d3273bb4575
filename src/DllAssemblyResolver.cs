/*
 * Hooks the app domain's assembly-resolve event so that a failed load is retried by simple name:
 * first as a .dll beside the executing assembly, then by bare name. Any miss or exception yields
 * null. Creating an instance installs the hook.
 */
using System;
using System.IO;

[assembly: System.Reflection.AssemblyTitleAttribute("HmMarkdownSimpleServer")]
[assembly: System.Reflection.AssemblyProductAttribute("HmMarkdownSimpleServer")]
[assembly: System.Reflection.AssemblyVersionAttribute("1.2.9.2")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("1.2.9.2")]

namespace HmMarkdownSimpleServer
{
    #region Program

    internal class DllAssemblyResolver
    {
        public DllAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        ~DllAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Parsing the display name keeps only the simple name, so for "Markdig, Version=…,
                // PublicKeyToken=…" the first probe looks for Markdig.dll.
                var targetName = new System.Reflection.AssemblyName(args.Name);

                var path0 = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), targetName.Name + ".dll");
                if (System.IO.File.Exists(path0))
                {
                    return System.Reflection.Assembly.LoadFile(path0);
                }
                else
                {
                    // The fallback probes the simple name without an extension, which File.Exists
                    // resolves against the current working directory; the found file is loaded by its
                    // full path.
                    path0 = targetName.Name;
                    if (System.IO.File.Exists(path0))
                    {
                        return System.Reflection.Assembly.LoadFile(Path.GetFullPath(path0));
                    }
                }
            }
            catch (Exception)
            {
                // Returning null lets the runtime report the original load failure instead of an
                // exception from inside the handler.
                return null;
            }
            return null;
        }
    }

    #endregion Program
}
