/*
 * Tests the MRU list of recent files kept under a registry key in the current user's hive. Each
 * run uses a fresh key, made unique by a GUID and deleted in finally. The tests cover capacity,
 * ordering, moving an entry to the front, removal, reloading from the key, and the shortened
 * labels from FormatPath.
 */
using System;
using System.IO;
using Agilent.SYVOTOR.GUI;
using Microsoft.Win32;
using Xunit;

namespace Agilent.SYVOTOR.NPR.Tests
{
	public class MRUTests
	{
		[Fact]
		public void KeepsTheTenNewestFirstAndReadsThemBack()
		{
			string key = @"Software\Agilent\SYVOTOR\Tests\" + Guid.NewGuid().ToString("N");
			try
			{
				MRU mru = new MRU(key);
				for (int i = 0; i < 12; i++)
				{
					mru.Add("run" + i + ".csv");
				}
				// After twelve additions only ten remain, newest first: run11 is at index 0, run2
				// is at index 9, and run0 and run1 are dropped. Entries are stored as full paths.
				Assert.Equal(10, mru.Length);
				Assert.Equal(Path.GetFullPath("run11.csv"), mru[0]);
				Assert.Equal(Path.GetFullPath("run2.csv"), mru[9]);

				// Added again, by another spelling of the same file: moved to the front.
				mru.Add(Path.GetFullPath("run5.csv"));
				Assert.Equal(10, mru.Length);
				Assert.Equal(Path.GetFullPath("run5.csv"), mru[0]);
				Assert.Equal(Path.GetFullPath("run11.csv"), mru[1]);

				// A relative name removes the entry for its full path, so run10 moves up into
				// index 1.
				mru.Remove("run11.csv");
				Assert.Equal(9, mru.Length);
				Assert.Equal(Path.GetFullPath("run10.csv"), mru[1]);

				// A second MRU on the same key must read back the same entries in the same order.
				MRU readBack = new MRU(key);
				Assert.Equal(mru.Length, readBack.Length);
				for (int i = 0; i < mru.Length; i++)
				{
					Assert.Equal(mru[i], readBack[i]);
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(key);
			}
		}

		/// <summary>
		/// Long labels either cut the text to 37 characters plus "..." (40 in all) or replace
		/// middle directories with "..." while keeping the start and the file name.
		/// </summary>
		[Theory]
		[InlineData(@"C:\data\run1.csv", @"C:\data\run1.csv")]
		[InlineData(@"C:\a measurement file with a very long name indeed.csv", @"C:\a measurement file with a very lon...")]
		[InlineData(@"C:\Data\NPR\Results\2005\June\Amplifier A\run1.csv", @"C:\Data\NPR\Results\2005\...\run1.csv")]
		[InlineData(@"\\bench\share\NPR\Results\2005\July\run4.csv", @"\\bench\share\NPR\...\2005\July\run4.csv")]
		public void FormatPathShortensToAboutFortyCharacters(string path, string label)
		{
			Assert.Equal(label, MRU.FormatPath(path));
		}

		[Fact]
		public void FormatPathShowsOnlyTheNameInTheCurrentDirectory()
		{
			// Paths in the current directory lose their directory part before the 40-character cut
			// is applied.
			string directory = Directory.GetCurrentDirectory() + @"\";
			Assert.Equal("results.csv", MRU.FormatPath(directory + "results.csv"));
			Assert.Equal("a measurement file with a very long n...", MRU.FormatPath(directory + "a measurement file with a very long name.csv"));
		}
	}
}
