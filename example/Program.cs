using System;
using System.Reflection;

// Creates the internal resolver by reflection, then loads each assembly named on the command line.
Activator.CreateInstance(Type.GetType("HmMarkdownSimpleServer.DllAssemblyResolver, HmMarkdownSimpleServer"));
foreach (var name in args)
{
    try
    {
        Console.WriteLine(name + ": " + Assembly.Load(name).Location);
    }
    catch (Exception e)
    {
        Console.WriteLine(name + ": " + e.Message);
    }
}
