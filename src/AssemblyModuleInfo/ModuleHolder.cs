/*
 * Caches the manifest module of the assembly that contains ModuleHolder in a static field, set
 * once by the static constructor.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace AssemblyModuleInfo
{
    internal class ModuleHolder
    {
		internal delegate void ObjectCallback(object o);

		internal static Module ManifestModule;
		public ModuleHolder()
		{
		}

		static ModuleHolder()
		{
			ManifestModule = Type.GetTypeFromHandle(typeof(ModuleHolder).TypeHandle).Assembly.ManifestModule;
		}
	}
}
