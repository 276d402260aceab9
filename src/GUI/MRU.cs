using System;
using System.Collections;
using Microsoft.Win32;
using System.IO;

namespace Agilent.SYVOTOR.GUI
{
	/// <summary>
	/// Most recently used file list, persisted in the current user's registry.
	/// </summary>
	public class MRU
	{
		private string registryKey;
		private ArrayList mru = new System.Collections.ArrayList();
		public MRU(string subKey)
		{
			registryKey = subKey;
			// CreateSubKey opens the key if it exists, so this both creates an empty list on first
			// use and reads a saved one.
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryKey);
			for(int i = 0; i < rk.ValueCount; i++) 
			{
				// Entries are read by name, File0 upward, in the order RefreshRegistry writes them;
				// the registry may return value names in any order.
				mru.Insert(i, rk.GetValue("File" + i.ToString()));
			}
			rk.Close();
		}

		public string this[int i]
		{
			get
			{
				return mru[i].ToString();
			}
		}

		public void Add(string path)
		{
			// Comparing full paths makes relative and absolute spellings of the same file count as
			// one entry; the comparison is case-sensitive.
			int idx = mru.IndexOf(Path.GetFullPath(path));
			if(idx == 0) 
			{
				return;
				// It's the first element; we don't need to do anything.
			}
			if(idx > 0) 
			{
				// It was already in the list; re-position it as first element.
				mru.RemoveAt(idx);
			}
			// Either way, insert it at idx = 0:
			mru.Insert(0, Path.GetFullPath(path));
			// The list is capped at ten, so the oldest entries beyond the tenth are discarded.
			if(mru.Count > 10) 
			{
				// We only support 10 elements in the MRU, and remove any elements > 10.
				mru.RemoveRange(10, mru.Count - 10);
			}
			// Update registry:
			RefreshRegistry(mru);
		}

		public void Remove(string path)
		{
			int idx = mru.IndexOf(Path.GetFullPath(path));
			mru.RemoveAt(idx);
			RefreshRegistry(mru);
		}

		private void RefreshRegistry(ArrayList aL)
		{
			// Deleting and recreating the key clears stale FileN values when the list shrinks;
			// false means no exception when the key does not exist.
			Registry.CurrentUser.DeleteSubKey(registryKey, false);
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryKey);
			for(int i = 0; i < aL.Count; i++) 
			{
				// Values are named File0 upward, with File0 the newest entry.
				rk.SetValue("File" + i.ToString(), aL[i]);
			}
			// Closing the key releases it and writes the list out at once.
			rk.Close();
		}

		public int Length
		{
			get
			{
				return mru.Count;
			}
		}

        /// <summary>
        /// Shortens a path to at most about 40 characters for a menu label, keeping the drive or
        /// root segment and the file name and putting "..." in place of the dropped middle folders.
        /// </summary>
        public static string FormatPath(string path)
        {

            // This function is intended to shorten the label of the file menu item of recently
            // opened files.  
            //
            //  slashIndex = the position of the backslash character that denotes the 
            //      beginning of the actual filename  (can use this in the Substring function)
            //  2. filename = get the filename without the preceding backslash character
            //  3. if the directory portion is the same as the current directory then it would
            //     be redundant to show the directory path name, so just show the filename.   
            int slashIndex = path.LastIndexOf("\\");
            // With no backslash, slashIndex is -1, so fileName is the whole path.
            string fileName = path.Substring(slashIndex + 1);
            int directoryLength = path.Length - (fileName.Length + 1);
            string directory = path.Substring(0, directoryLength);
            // This is an exact, case-sensitive string comparison, so a differently cased or
            // trailing-slash form of the current directory still takes the full-path branch.
            if (directory == Directory.GetCurrentDirectory())
            {
                path = path.Substring(slashIndex + 1);
                if (path.Length > 40)
                {
                    // 37 kept characters plus "..." make exactly 40, so a 45-character name
                    // becomes its first 37 characters followed by "...".
                    int chop = 37;
                    path = path.Remove(chop, path.Length - chop);
                    path = path + "...";
                }
                return path;
            } 

            if (path.Length <= 40)
            {
                return path;
            }
            else
            { //Reformat the path
                bool trimmed=false;    //keeps track of whether the desired path length was achieved 
                                    //so we can stop looking for strings to shorten
                string[] pathArray = path.Split('\\');
                ArrayList aL = new ArrayList(pathArray);
                //start at 1 to avoid saving whole string if filepath begins with \\, 
                //but counter behaves as if it did so path assignment is correct 
                //(filepath could possibly begin with \\ if it was parsed from XML file)
                if (pathArray[0] == "")
                {
                    // A path starting with two backslashes splits into two empty leading entries;
                    // both are dropped and one backslash stands in as the first segment, so first
                    // + "\" rebuilds the leading double backslash.
                    aL.RemoveAt(1);
                    aL.RemoveAt(0);
                    aL.Insert(0, "\\");  //restore backslashes to beginning
                }
                string first = aL[0].ToString();
                string last = aL[aL.Count - 1].ToString();  //keep whole fileanme
                // The first and last segments are taken out here so that aL holds only the middle
                // folders that may be dropped.
                aL.RemoveAt(0);  //need this later
                aL.RemoveAt(aL.Count - 1);  //need this later

                //availableChars begins with total length of string we want to show the user
                //then substracts the lengths of each segment of the path it keeps
                //this total must be less than 40
                int availableChars = 40 - first.Length - 1;  //minus 1 for slash following
                if (aL.Count > 0)
                {
                    availableChars = availableChars - 4;  //for the ... path we're adding in
                }
                //to deal with if the final fileName itself is too long, start truncating!
                if (last.Length > availableChars)  //the last here is last filename
                {
                    // When this branch runs, trimmed is set and the folder-dropping code below is
                    // skipped, so this path is the final result.
                    if (aL.Count > 0)
                    {
                        int chop = availableChars - 2;  //allow room for ... and final slash
                        last = last.Remove(chop, last.Length - chop);
                        last = last + "...";
                        path = first + @"\...\" + last;
                    }
                    else   //no room for the ... or the final slash
                    {
                        int chop = availableChars - 3;  //allow room for ...
                        last = last.Remove(chop, last.Length - chop);
                        last = last + "...";
                        path = first + @"\" + last;
                    }
                    trimmed = true;
                }

                //availableChars is the number of characters available for the middle part of the path 
                //5 : for the slashes and the ... in the middle
                availableChars = 40 - (first.Length + last.Length + 5);

                //now this variable will count the number of characters the middle path is,
                //plus 1 character per slash
                int charCount = 0;
                //this is the total off amount we need to shorten the path
                //if charCount-thisEntry < availableChars, then we remove characters
                int reduceFactor;
                for (int i = 0; i < aL.Count; i++)
                {
                    charCount = charCount + aL[i].ToString().Length + 1; //counts backslashes, too
                }
                // For middle folders "a" and "bb" the count is (1+1) + (2+1) + 1 = 6.
                charCount++;   //because first slash is not yet counted above
                // reduceFactor is how many characters of the middle must go; each removal below
                // subtracts the folder's length plus 2 for its slash and share of the separator.
                reduceFactor = charCount - availableChars;
                int removeIndex = -1;   
                //want to remove as few entries as possible, so we try to remove an entry who's length
                //is > reduceFactor, but who has the fewest characters out of all available entries
                //above reduceFactor, after each selection is made
                //consider these fictional entries: /\Error/\Config/\Edu/\Utilities/\VISA and 
                //reduceFactor=23.  Entries 2-5 exceed 23 characters.  
                //The first try finds that the shortest entry among all entries % reduceFactor 
                //(besides \\) is Edu, so we try removing it and see how the path looks, but its
                //length is not exceeded by 23.  
                //Next time the fist try skips Utilities and would replace Error with "...",
                //but realizes              - (\\,Utilities) is still greater than 23 we go back
                //an entry (the last \\), see Utilities is still greater than 23, so replace \\
                //with "..." and remove  Utilities.
                //If nothing exceeds the reduceFactor after the second try, just remove the 
                //longest entry
                int shortest = 500; //arbitrarily large
                //get as close to reduceFactor as possible
                if (aL.Count > 0 && !trimmed)
                {
                    for (int i = 0; i < aL.Count; i++)
                    {
                        // Prefers the shortest single folder that alone covers the whole excess,
                        // so as few folders as possible are dropped.
                        if (((string)aL[i]).Length >= reduceFactor)
                        {
                            if ((removeIndex == -1) || (aL[i].ToString().Length) < shortest)
                            {
                                removeIndex = i;
                                shortest = ((string)aL[i]).Length;

                            }
                        }
                    }  //ends for
                    //get the longest possible entry to remove, prevents infinite loop
                    if (removeIndex == -1)  //didn't find one
                    {
                        // No single folder covers the excess, so the longest is dropped first; the
                        // >= keeps the last of equally long folders.
                        int longest = 0;
                        for (int i = 0; i < aL.Count; i++)
                        {
                            if (((string)aL[i]).Length >= longest)
                            {
                                removeIndex = i;
                                longest = ((string)aL[i]).Length;
                            }
                        }
                    }
                    reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                    aL.RemoveAt(removeIndex);
                    if (!(reduceFactor > 0))
                    {
                        trimmed = true;
                    }

                    // Each pass drops one folder next to the previous removal point, either at
                    // removeIndex or just before it, so the removed folders stay one contiguous
                    // run that a single "..." can stand for.
                    while (aL.Count > 0 && !trimmed)
                    {  //start with the entry above reduceFactor, but with the fewest number of characters
                        // After removing the last element, removeIndex can equal aL.Count, so the
                        // search steps back one position.
                        if (removeIndex >= aL.Count)
                        {
                            removeIndex--;
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                            aL.RemoveAt(removeIndex);
                            if (reduceFactor <= 0)
                            {
                                trimmed = true;
                            }
                        }
                        else if (removeIndex == 0)
                        {
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                            aL.RemoveAt(removeIndex);
                            if (reduceFactor <= 0)
                            {
                                trimmed = true;
                            }
                        }
                        else if ((aL[removeIndex - 1].ToString().Length >= reduceFactor) &&
                                 (aL[removeIndex].ToString().Length < reduceFactor))
                        {
                            removeIndex--;
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                            aL.RemoveAt(removeIndex);
                            trimmed = true;
                        }
                        else if (((string)aL[removeIndex - 1]).Length < reduceFactor && ((string)aL[removeIndex]).Length >= reduceFactor)
                        {
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                            aL.RemoveAt(removeIndex);
                            trimmed = true;
                        }
                        else if (((string)aL[removeIndex - 1]).Length >= reduceFactor && ((string)aL[removeIndex]).Length >= reduceFactor)
                        {
                            // When both neighbours cover the excess, the one exceeding it by less
                            // is dropped, keeping more characters visible.
                            if (((string)aL[removeIndex - 1]).Length - reduceFactor < ((string)aL[removeIndex]).Length - reduceFactor)
                            {
                                removeIndex--;
                                reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                                aL.RemoveAt(removeIndex);
                                trimmed = true;
                            }
                            else
                            {
                                reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                                aL.RemoveAt(removeIndex);
                                trimmed = true;
                            }
                        }
                        //for entries with fewer than the desired number of characters, remove items until we
                        //get close but stay above the reduceFactor
                        else if (((string)aL[removeIndex - 1]).Length > ((string)aL[removeIndex]).Length)
                        {
                            removeIndex--;
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                            aL.RemoveAt(removeIndex);
                        }
                        else
                        {
                            reduceFactor = reduceFactor - ((string)aL[removeIndex]).Length - 2;
                                aL.RemoveAt(removeIndex);
                        }
                    }

                    // removeIndex marks where the contiguous run of removed folders was, so the
                    // ellipsis sits exactly in the gap.
                    aL.Insert(removeIndex, "...");
                    path = first + @"\";  //building the path
                    //aL isn't the whole path anymore when counting is complete
                    for (int i = 0; i < aL.Count; i++)
                    {
                        path = path + (string)aL[i] + @"\";  
                    }
                    path = path + last;  //all the way back to the actual filename
                }
                return path;
            }
        }

    }  
}
