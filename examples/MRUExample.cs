using System;
using Agilent.SYVOTOR.GUI;

namespace MRUExample
{
	/// <summary>
	/// Adds the paths given to the most recently used list kept under the registry key below, then
	/// prints the list, newest first, each with its menu label.
	/// </summary>
	class MRUExample
	{
		static void Main(string[] args)
		{
			MRU mru = new MRU(@"Software\Agilent\SYVOTOR\MRUExample");
			foreach (string path in args)
			{
				mru.Add(path);
			}
			for (int i = 0; i < mru.Length; i++)
			{
				Console.WriteLine("{0}  {1}", i + 1, MRU.FormatPath(mru[i]));
				Console.WriteLine("   {0}", mru[i]);
			}
		}
	}
}
