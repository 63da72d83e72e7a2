/*
 * Packs a folder into a zip file written inside that same folder, and unpacks archives with
 * SharpZipLib in three ways: the whole archive, one named entry, or streamed with a progress
 * window and an error report. All three extract paths use IsInsideDirectory to skip or reject
 * entries whose resolved path falls outside the target folder. CollectFiles stores empty
 * directories as names ending in a backslash.
 */
using System;
using System.IO;
using System.Collections;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using System.Windows.Forms;

public static class ZipHelper
{
    public static void ZipFolder(string folder, string OutputFilePath, string password)
    {
        // The list is gathered before the output file is created.
        ArrayList files = CollectFiles(folder);

        // Entry names keep the folder's own name. For C:\data\save, the parent C:\data is 7
        // characters, so 8 are cut and C:\data\save\a.txt becomes save\a.txt.
        int prefixLength = Directory.GetParent(folder).ToString().Length;
        prefixLength++;

        //Crate a zip outputstream
        ZipOutputStream zipoutputstream = new ZipOutputStream(File.Create(folder + "/" + OutputFilePath));
        //Set the zip password
        if (password != null && password != String.Empty)
            zipoutputstream.Password = password;
        //Compression Level: 0-9
        //9: Best compre
        zipoutputstream.SetLevel(9);
        ZipEntry entry;

        foreach (string file in files)
        {
            // Directory markers still get an entry so that empty folders survive, but no bytes are
            // written for them.
            entry = new ZipEntry(file.Remove(0, prefixLength));
            //Setup each Files Properties
            zipoutputstream.PutNextEntry(entry);

            if (!file.EndsWith(@"\")) //if a file ends with '\' its a directory
            {
                FileStream fs = File.OpenRead(file);
                // Reads each file whole into a buffer of its length with one Read call.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                zipoutputstream.Write(buffer, 0, buffer.Length);
                fs.Close();
            }
        }

        // Finish writes the archive's closing directory before the underlying file is closed.
        zipoutputstream.Finish();
        zipoutputstream.Close();
    }

    /// <summary>
    /// The base is made a full path with a trailing separator, so C:\out does not match
    /// C:\output\x. The comparison ignores case, and an empty base means the current directory.
    /// </summary>
    private static bool IsInsideDirectory(string baseDirectory, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Walks depth first: a folder's own files come first, then each subfolder's list. A folder
    /// with no files and no subfolders adds one entry, the folder name plus a backslash.
    /// </summary>
    private static ArrayList CollectFiles(string Dir)
    {
        ArrayList FilesList = new ArrayList();
        bool isEmpty = true;
        foreach (string file in Directory.GetFiles(Dir))
        {
            FilesList.Add(file);
            isEmpty = false;
        }

        if (isEmpty && Directory.GetDirectories(Dir).Length == 0)
            FilesList.Add(Dir + @"\");

        foreach (string subDirectory in Directory.GetDirectories(Dir))
        {
            foreach (object obj in CollectFiles(subDirectory))
            {
                FilesList.Add(obj);
            }
        }

        return FilesList;
    }


    public static void ExtractArchive(string zipToUnpack, string unpackDirectory, string password, bool flag)
    {
        using (ZipFile zipFile = new ZipFile(File.OpenRead(zipToUnpack)))
        {
            if (!string.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }

            foreach (ZipEntry zipEntry in zipFile)
            {
                // Directory entries are skipped; the folders are created from the file paths
                // instead.
                if (!zipEntry.IsFile)
                {
                    continue;
                }

                String entryFileName = zipEntry.Name;

                String fullZipToPath = Path.Combine(unpackDirectory, entryFileName);
                // An entry that would land outside the target folder is skipped without error.
                if (!IsInsideDirectory(unpackDirectory, fullZipToPath))
                {
                    continue;
                }

                byte[] buffer = new byte[4096];
                Stream zipStream = zipFile.GetInputStream(zipEntry);
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (directoryName.Length > 0)
                    Directory.CreateDirectory(directoryName);

                FileInfo fi = new FileInfo(fullZipToPath);

                // A file already on disk with the entry's uncompressed size is left alone; any
                // other file is overwritten.
                if (fi.Exists == false || fi.Length != zipEntry.Size)
                {

                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
        }
    }

    public static void ExtractEntry(string zipFilePath, string directory, string password, string upFileName)
    {
        // Turns backslashes into forward slashes and collapses doubled slashes, so dir\file
        // becomes dir/file for the lookup.
        upFileName = upFileName.Replace(@"\", "/").Replace("//", "/");

        using (FileStream zipFile = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
        using (ZipFile zip = new ZipFile(zipFile))
        {
            if (!String.IsNullOrEmpty(password))
                zip.Password = password;

            // A missing entry, or one that resolves outside the target, throws ArgumentException.
            // A directory entry returns quietly.
            ZipEntry file = zip.GetEntry(upFileName);
            if (file == null)
                throw new ArgumentException(upFileName, nameof(upFileName));
            if (!file.IsFile)
                return;

            string entryFileName = file.Name;

            string fullZipToPath = Path.Combine(directory, entryFileName);
            if (!IsInsideDirectory(directory, fullZipToPath))
                throw new ArgumentException(upFileName, nameof(upFileName));

            byte[] buffer = new byte[4096];
            Stream zipStream = zip.GetInputStream(file);
            string directoryName = Path.GetDirectoryName(fullZipToPath);
            if (directoryName.Length > 0)
                Directory.CreateDirectory(directoryName);

            // Unlike ExtractArchive, this always overwrites the target file.
            using (FileStream streamWriter = File.Create(fullZipToPath))
            StreamUtils.Copy(zipStream, streamWriter, buffer);
        }
    }

    public static void ExtractWithReport(string ZipPath, string OutputPath, string Password, bool DeleteZipWhenDone)
    {
        ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(ZipPath));

        if (Password != null && Password != String.Empty)
            zipInputStream.Password = Password;

        ZipEntry zipEntry;

        long archiveLength = new FileInfo(ZipPath).Length;
        // The progress window counts in thousands of bytes of the compressed archive and is
        // advanced to the stream position at each entry.
        ProgressWindow.Show("File info: Length " + archiveLength + ", CompressedSize ", 0, (int)(archiveLength / 1000L), (int)(zipInputStream.Position / 1000L));

        string failedFiles = String.Empty;
        int numFilesExtracted = 0;
        int failedCount = 0;

        while ((zipEntry = zipInputStream.GetNextEntry()) != null) //遍历压缩文件中的每一个文件，同时每个文件会对应一个zipEntry类。
        {
            ProgressWindow.SetValue((int)(zipInputStream.Position / 1000L));

            // Entries with an empty file name are directories and are skipped, as is anything
            // under __MACOSX.
            string fileName = Path.GetFileName(zipEntry.Name);

            if ((OutputPath != String.Empty) && (!Directory.Exists(OutputPath)))
            {
                Directory.CreateDirectory(OutputPath);
            }

            if ((fileName != String.Empty) && (zipEntry.Name.IndexOf(@"__MACOSX") < 0))
            {
                numFilesExtracted++;

                // Create File
                string entryFileName = OutputPath + @"/" + zipEntry.Name;

                // Backslashes become forward slashes, so directory and containment checks work on
                // a single separator.
                entryFileName = entryFileName.Replace(@"\", @"/");
                string directoryName = Path.GetDirectoryName(entryFileName);

                FileStream streamWriter = null;
                try
                {
                    // An entry outside OutputPath throws inside the try, so it is counted as a
                    // failed file rather than ending the extraction.
                    if (!IsInsideDirectory(OutputPath + @"/", entryFileName))
                    {
                        throw new IOException(zipEntry.Name);
                    }

                    FileInfo fi = new FileInfo(entryFileName);
                    // Skips files already on disk with the length the stream reports for the
                    // current entry. The continue still runs the finally block, where the writer
                    // is null.
                    if (fi.Exists && fi.Length == zipInputStream.Length)
                    {
                        continue;
                    }

                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    streamWriter = File.Create(entryFileName);

                    int size = 2048;
                    byte[] data = new byte[2048];

                    DateTime startDateTime = DateTime.Now;
                    // A stall timeout: the five-second clock restarts after each chunk is written,
                    // so the loop ends only when a read returns nothing or too long passes without
                    // one.
                    while ((DateTime.Now - startDateTime).TotalSeconds < 5D)
                    {
                        size = zipInputStream.Read(data, 0, data.Length);
                        if (size <= 0)
                        {
                            break;
                        }

                        streamWriter.Write(data, 0, size);
                        startDateTime = DateTime.Now;
                    }
                    // Leaving the loop with data still arriving means the timeout was hit, so the
                    // file counts as failed.
                    if (size > 0)
                    {
                        throw new IOException(zipEntry.Name);
                    }
                    streamWriter.Flush();
                }
                catch
                {
                    // Any exception for one entry is recorded by name, and the next entry is
                    // tried.
                    failedCount++;
                    failedFiles = failedFiles + Environment.NewLine + zipEntry.Name;
                }
                finally
                {
                    if (streamWriter != null)
                    {
                        try
                        {
                            streamWriter.Flush();
                            streamWriter.Close();
                            streamWriter.Dispose();
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        if (failedFiles != String.Empty)
        {
            Logger.GetInstance().WriteLine(StringTable.Get(351362745) + failedCount + StringTable.Get(351362625) + ZipPath + StringTable.Get(351362670) + OutputPath);
            Logger.GetInstance().WriteLine("Files failed to extract: " + failedFiles);

            // When only some files failed, the list is shown, cut at 200 characters with an
            // ellipsis. When every extracted file failed, a general message naming OutputPath is
            // shown instead.
            if (failedCount != numFilesExtracted)
            {
                int failedMin = Math.Min(failedFiles.Length, 200);
                failedFiles = failedFiles.Substring(0, failedMin);
                if (failedFiles.Length > 199)
                {
                    failedFiles += "...";
                }
                MessageBox.Show("An error occured while extracting some files:" + failedFiles + Environment.NewLine + StringTable.Get(351362597) + Environment.NewLine + "Check Log.txt for more information.", "Extract Fail", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                MessageBox.Show("An error occured while extracting files." + Environment.NewLine + OutputPath + Environment.NewLine + StringTable.Get(351362597) + Environment.NewLine + "View Log.txt for details of the extract errors.\r\n\r\nAlso, your player may not work correctly. Reinstalling the flash player may solve the issue if persists.", "Extract Fail", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // Close the file streams.
        zipInputStream.Close();

        // The archive is deleted only on request, and even when some files failed.
        if (DeleteZipWhenDone)
        {
            File.Delete(ZipPath);
        }

        ProgressWindow.Close();
    }

}
