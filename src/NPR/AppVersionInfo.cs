/*
 * Identifies the assembly to the runtime and to Windows through the assembly attributes, and
 * exposes the same version string as a constant.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

//Assembly Companyname information
[assembly: AssemblyVersion("1.0.43.0")]// 1.x release rev
[assembly: AssemblyProduct("Agilent Signal Studio for Noise Power Ratio")]
[assembly: AssemblyDescription("Noise Power Ratio Software")]
[assembly: AssemblyTitle("Agilent Signal Studio for Noise Power Ratio")]
[assembly: AssemblyCopyright("Copyright 2005 Agilent Technologies, Inc.")]
[assembly: AssemblyCompany("Agilent Technologies")]
[assembly: ComVisible(false)]

namespace Agilent.SYVOTOR.NPR {

	class AppVersionInfo {

		public AppVersionInfo() {}
		/// <summary>
		/// Holds the same text as the AssemblyVersion attribute above. A const is copied into the
		/// code that uses it when that code is compiled, so other assemblies see a new value only
		/// after they are rebuilt.
		/// </summary>
		public const String Version = "1.0.43.0";

	}
}
