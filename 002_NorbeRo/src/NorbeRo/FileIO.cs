/*
 * Static helpers for text files, path strings and directory trees. Reads go character by character
 * through a StreamReader, and writes go through WriteString_toFile, which first creates the parent
 * folder found by GetSeperateFileAndPathFromFullPath. Path helpers split on separators and rebuild
 * paths with '\\'. GetTreeFILEINFOs walks a folder recursively, filtering by GetFileExtension, and
 * GetTreeFiles flattens its result to path strings. Some helpers catch exceptions and return
 * false, "" or null, while the write, move, rename and folder-listing helpers let them through.
 */
using System;
using System.IO;

using System.Collections.Generic;

using System.Text;

namespace NorbeRo
{
  public class FileIO
  {
    /// <summary>
    /// A failed read comes back as "", never as the text "error".
    /// </summary>
    public static string GetFileContentsAsString(string pathAndFile)
    {
      string fileStr;

      if (GetFileContents_asString(pathAndFile, out fileStr) == false)
        return "";

      return fileStr;
    }

    public static bool GetFileContents_asString(string pathAndFile, out string fileContentsForCaller)
    {
      StringBuilder sb = new StringBuilder();
      StreamReader streamReader = null;

      try
      {
        streamReader = new System.IO.StreamReader(pathAndFile);

        int data;

        // Read returns -1 at end of stream; StreamReader picks the encoding from a byte-order
        // mark, otherwise UTF-8.
        data = streamReader.Read();

        while (data >= 0)
        {
          sb.Append((char)data);

          data = streamReader.Read();
        }

        streamReader.Close();
      }
      catch
      {
        fileContentsForCaller = "error";

        return false;
      }

      if (streamReader == null)
      {
        fileContentsForCaller = "";

        return false;
      }

      fileContentsForCaller = sb.ToString();

      return true;
    }




    public static void AppendStringToFile(string outputPath, string str)
    {
      WriteString_toFile(outputPath, str, true);
    }

    public static void WriteStringToFile(string outputPath, string str)
    {
      WriteString_toFile(outputPath, str, false);
    }

    private static void WriteString_toFile(string outputPath, string str, bool bAppend)
    {
      // A bare file name gives the path ".", which already exists, so nothing is created for it.
      CreateDirectoryIfNotExists_givenPathAndFile(outputPath);

      if (!bAppend)
      {
        // In overwrite mode the old file is removed so the new one starts empty.
        if (File.Exists(outputPath))
          File.Delete(outputPath);
      }

      // This constructor writes UTF-8 without a byte-order mark.
      StreamWriter sw = new StreamWriter(outputPath, bAppend);

      for (int i = 0; i < str.Length; i++)
      {
        sw.Write(str[i]);
      }

      sw.Close();
    }


    public static void CreatePathIfNotExist(string path)
    {
      if (Directory.Exists(path) == false)
      {
        Directory.CreateDirectory(path);
      }
    }

    public static void WriteAllStr_toAlreadyOpened_StreamWriter(string stringToWrite, StreamWriter sw)
    {
      try
      {
        string line = "";
        int index = 0;

        do
        {
          // The do-while calls GetNextMessageLine at least once, even for an empty string; any
          // exception is swallowed, leaving the lines already written.
          line = StringFuncs.GetNextMessageLine(ref stringToWrite, ref index);

          sw.WriteLine(line);

        } while (index < stringToWrite.Length);
      }
      catch (System.Exception)
      {
      }
    }







    public static void CreateDirectoryIfNotExists_givenPathAndFile(string pathAndFile)
    {
      string path = GetPathFromFileAndPath(pathAndFile);

      // The path is "" only when the sole separator is the first character, e.g. "\\a.txt", and
      // then no folder is created.
      if (path.Length > 0)
      {
        CreatePathIfNotExist(path);
      }
    }


    public static void ReplaceFileNameInFullFilePath(string originalFullFilePath, string newFileName, ref string pathWithFilenameReplaced)
    {
      string path = "";
      string file = "";

      GetPathAndFileFromFullPath(originalFullFilePath, ref path, ref file);

      // The splitter works on '\\' only: "C:\\d\\a.txt" with "b.txt" gives "C:\\d\\b.txt", and a
      // name with no backslash gives ".\\b.txt".
      pathWithFilenameReplaced = path + "\\" + newFileName;
    }



    public static void GetSeperateFileAndPathFromFullPath(string fullPathIn, ref string pathOut, ref string fileOut)
    {
      if (fullPathIn.Length == 0)
      {
        fileOut = "";
        pathOut = ".";
        return;
      }

      if (fullPathIn.Contains("/") == false && fullPathIn.Contains(@"\") == false)
      {
        pathOut = ".";
        fileOut = fullPathIn;
        return;
      }

      // Scans back from the end to the last '/' or '\\': "C:/data/log.txt" stops at index 7,
      // giving path "C:/data" and file "log.txt"; a trailing separator gives file "".
      int origFileIndex = fullPathIn.Length - 1;

      while ((fullPathIn[origFileIndex] != '/') && (fullPathIn[origFileIndex] != '\\') && (origFileIndex >= 1))
      {
        origFileIndex--;
      }

      pathOut = fullPathIn.Substring(0, origFileIndex);

      int startStrPos = -99;
      // A separator at index 0 stays in the file part: "\\a.txt" gives path "" and file "\\a.txt".
      if (origFileIndex == 0)
        startStrPos = 0;
      else
        startStrPos = origFileIndex + 1;

      int origFilenameLen = fullPathIn.Length - startStrPos;

      fileOut = fullPathIn.Substring(startStrPos, origFilenameLen);
    }

    public static string GetPathFromFileAndPath(string inStr)
    {
      string file = "notset";
      string path = "notset";

      GetSeperateFileAndPathFromFullPath(inStr, ref path, ref file);

      return path;
    }


    public static string GetFilenameFromFileAndPath(string inStr)
    {
      string file = "notset";
      string path = "notset";

      GetSeperateFileAndPathFromFullPath(inStr, ref path, ref file);

      return file;
    }

    public static string GetFileName_withFileExtensionStrippedOff(string inStr)
    {
      // Cuts at the last dot anywhere in the text, so "a.b.txt" gives "a.b", and
      // "C:\\v1.2\\readme" gives "C:\\v1".
      if (inStr.Contains(".") == false)
        return inStr;

      int i = inStr.Length - 1;

      for (; i >= 0; i--)
      {
        if (inStr[i] == '.')
          break;
      }

      return inStr.Substring(0, i);
    }

    // newFileExtension should be just extension, with no dot
    public static string ReplaceFileExtensionWithNewOne(string inStr, string newFileExtension_excludingTheDot)
    {
      // "a.txt" with "csv" gives "a.csv"; a name without a dot simply gets ".csv" appended.
      return GetFileName_withFileExtensionStrippedOff(inStr) + "." + newFileExtension_excludingTheDot;
    }




    // remove any instances of: ..//*dirName*
    public static string GetAbosolutePath_withDotDot_partsRemoved(string path)
    {
      // Resolves a relative path against the current directory and collapses "." and ".."
      // segments: "C:\\a\\..\\b" gives "C:\\b".
      string abosolutePath = Path.GetFullPath(path);

      return abosolutePath;
    }



    public static void AddBackslashChar_toEndOfPath_ifNotExistAlready(ref string path)
    {
      // An empty path stays empty, and only a trailing backslash counts as already present.
      if (path.Length == 0 || path[path.Length - 1] == '\\')
        return;

      path = path + "\\";
    }


    public static List<string> GetTreeFiles(string currDir)
    {
      List<FILEINFO> fileList = GetTreeFILEINFOs(currDir);

      // Null means an exception at the top folder; it is passed on as null.
      if (fileList == null)
        return null;

      List<string> fileNameList = new List<string>();

      for (int i = 0; i < fileList.Count; i++)
      {
        // m_path is the folder string passed down the recursion, so the results are relative when
        // currDir was relative.
        string filenameAndPath = fileList[i].m_path + "\\" + fileList[i].m_fileName;
        fileNameList.Add(filenameAndPath);
      }

      return fileNameList;
    }

    public static List<FILEINFO> GetTreeFILEINFOs(string currDir)
    {
      return GetTreeFILEINFOs(currDir, "");
    }


    /// <summary>
    /// fileTypesStr is a comma list of extensions without dots; "" (the one-argument overload)
    /// lists every file. Any exception at this level returns null and drops what was
    /// found so far.
    /// </summary>
    public static List<FILEINFO> GetTreeFILEINFOs(string currDir, string fileTypesStr)
    {
      List<FILEINFO> fullPathfilenameList = new List<FILEINFO>();

      try
      {
        // a. add files for this folder

        DirectoryInfo rootFolder = new DirectoryInfo(currDir);
        foreach (FileInfo fileInfo in rootFolder.GetFiles())
        {
          // Compares extensions exactly and case-sensitively: the list "txt,csv" matches "a.txt"
          // but not "a.TXT", and " csv" with a space never matches.
          if (fileTypesStr == "" || DoesFileExtensionMatch_fileExtensionsList(fileInfo.Name, fileTypesStr) == true)
          {
            FILEINFO temp = new FILEINFO();
            temp.m_fileName = fileInfo.Name;
            temp.m_path = currDir;
            temp.m_fileSize = fileInfo.Length;
            temp.m_fileInfo = new FileInfo(fileInfo.FullName);

            fullPathfilenameList.Add(temp);
          }
        }


        // a. go over sub folders
        //  => add their files and then search in their folders
        DirectoryInfo componentsFolder = new DirectoryInfo(currDir);
        foreach (DirectoryInfo dirInfo in componentsFolder.GetDirectories())
        {
          // A subfolder that throws returns null, and combineFILEINFOlists then keeps the list
          // unchanged, so that subfolder is skipped while the scan of its siblings goes on.
          List<FILEINFO> subFolderList = GetTreeFILEINFOs(currDir + "\\" + dirInfo.Name, fileTypesStr);

          fullPathfilenameList = FILEINFO.combineFILEINFOlists(fullPathfilenameList, subFolderList);
        }

        return fullPathfilenameList;
      }
      catch (System.Exception ex)
      {
        // The error goes to standard error, and the caller only sees null.
        Console.Error.WriteLine("exception: " + ex);
        return null;
      }
    }


    public static bool HasMatchingFileExtension(string fileOrPathAndFile, string fileExtension)
    {
      string fileExtStr = GetFileExtension(fileOrPathAndFile);

      // Exact and case-sensitive; "a.tar.gz" has the extension "gz".
      return (fileExtStr == fileExtension);
    }


    public static bool DoesFileExtensionMatch_fileExtensionsList(string fileOrPathAndFile, string allowedExtensionsStr)
    {
      string fileExt = GetFileExtension(fileOrPathAndFile);

      // The list is split on commas without trimming, so the entries must be written without
      // spaces.
      string[] extensions = allowedExtensionsStr.Split(',');

      for (int i = 0; i < extensions.Length; i++)
      {
        if (fileExt == extensions[i])
          return true;
      }

      return false;
    }


    public static List<string> GetListOfFoldersInThisFolder(string currDir)
    {
      List<string> fullPathfilenameList = new List<string>();

      DirectoryInfo rootFolder = new DirectoryInfo(currDir);
      // Not wrapped in try, so a missing folder throws DirectoryNotFoundException to the caller.
      foreach (DirectoryInfo dirInfo in rootFolder.GetDirectories())
      {
        string folderAndPath = currDir + "\\" + dirInfo.Name;

        fullPathfilenameList.Add(folderAndPath);
      }

      return fullPathfilenameList;
    }


    public static List<string> GetListOfFilesInThisFolder(string currDir)
    {
      List<string> fileNameList = new List<string>();

      try
      {
        // A missing folder and a failed listing both give an empty list; the list holds names
        // only, without the path.
        if (Directory.Exists(currDir) == true)
        {
          DirectoryInfo rootFolder = new DirectoryInfo(currDir);
          foreach (FileInfo fileInfo in rootFolder.GetFiles())
          {
            fileNameList.Add(fileInfo.Name);
          }
        }
      }
      catch (System.Exception)
      {
      }

      return fileNameList;
    }


    public static string RemoveFileExtension(string str)
    {
      // The extension is stripped only when there is exactly one dot: "a.txt" gives "a", while
      // "a.b.txt" and "a" come back unchanged.
      string[] tokens = str.Split('.');

      if (tokens.Length != 2)
        return str;

      return tokens[0];
    }

    public static string GetFileExtension(string fileName_orPathAndFileName)
    {
      // Returns the text after the last dot even when that dot sits in a folder name
      // ("C:\\v1.2\\readme" gives "2"); with no dot it returns "", and "a." also gives "".
      string[] tokens = fileName_orPathAndFileName.Split('.');

      if (tokens.Length < 2)
        return "";

      return tokens[tokens.Length - 1];
    }


    public static void GetPathAndFileFromFullPath(string fullPath, ref string path, ref string file)
    {
      // Splits on '\\' only, so a forward-slash path counts as a bare name with path ".";
      // "C:\\d\\e\\a.txt" gives path "C:\\d\\e" and file "a.txt".
      string[] tokens = fullPath.Split('\\');

      if (tokens.Length < 2)
      {
        file = fullPath;
        path = ".";

        return;
      }

      file = tokens[tokens.Length - 1];

      path = "";

      for (int i = 0; i < tokens.Length - 2; i++)
      {
        path = path + tokens[i];
        path = path + "\\";
      }

      path = path + tokens[tokens.Length - 2];
    }

    // newFileName is just filename, no path
    public static string ReplaceJustFile_ofPathAndFile_withNewFileName(string fullPath, string newFileName)
    {
      string path = "";
      string file = "";

      GetPathAndFileFromFullPath(fullPath, ref path, ref file);

      return path + "\\" + newFileName;
    }


    public static string StripFolder1root_andAddFolder2root(string pathAndFile, string folder1, string folder2)
    {
      // Drops as many characters as folder1 has, without checking them: ("C:\\src\\a.txt",
      // "C:\\src", "D:\\dst") gives "D:\\dst\\a.txt"; a folder1 longer than the path throws
      // ArgumentOutOfRangeException.
      string pathMinusF1root = pathAndFile.Substring(folder1.Length, pathAndFile.Length - folder1.Length);

      return folder2 + pathMinusF1root;
    }

    public static bool ReadFileToByteArray(ref byte[] fileBytes, string pathAndFileName)
    {
      try
      {
        // Open file for reading
        FileStream _FileStream = System.IO.File.OpenRead(pathAndFileName);

        // An exception while opening returns false and leaves fileBytes as it was.
        fileBytes = new byte[_FileStream.Length];

        _FileStream.Read(fileBytes, 0, fileBytes.Length);

        _FileStream.Close();

        return true;
      }
      catch
      {
      }

      return false;
    }


    /// <summary>
    /// Existing target files are overwritten. The first failed copy, in this folder or a subfolder,
    /// returns false and leaves earlier copies in place.
    /// </summary>
    public static bool CopyAllFilesInDirToDir(string pathFrom, string pathTo, bool filesOnly)
    {
      Directory.CreateDirectory(pathTo);

      foreach (string file in Directory.GetFiles(pathFrom))
      {

        try
        {
          File.Copy(file, Path.Combine(pathTo, Path.GetFileName(file)), true);
        }
        catch (Exception e)
        {
          e.ToString();   // prevents compiler warning that e is unused, and means we don't have to set breakpoints when exceptions happen

          return false;
        }
      }

      if (filesOnly == true)
        return true;

      foreach (string directory in Directory.GetDirectories(pathFrom))
      {
        // filesOnly is false at this point, so the recursion copies the whole tree.
        string copy_pathTo = Path.Combine(pathTo, new DirectoryInfo(directory).Name);
        string copy_pathFrom = Path.Combine(pathFrom, new DirectoryInfo(directory).Name);

        if (!Directory.Exists(copy_pathTo))
          Directory.CreateDirectory(copy_pathTo);

        if (CopyAllFilesInDirToDir(copy_pathFrom, copy_pathTo, filesOnly) == false)
          return false;
      }

      return true;
    }


    public static void RenameFile(string oldFileName, string newFileName)
    {
      // File.Delete does not throw for a missing file; the target is deleted before Move, so if
      // Move then throws, the old target is already gone.
      File.Delete(newFileName);

      File.Move(oldFileName, newFileName);
    }


    public static void MoveFileAndOverwriteOld(string srcFileWithPath, string destFileWithPath)
    {
      if (File.Exists(destFileWithPath) == true)
        File.Delete(destFileWithPath);

      File.Move(srcFileWithPath, destFileWithPath);
    }


    public static bool DoesStringContain_invalidFileNameOrFilePathChars(string inStr)
    {
      string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());

      // The text may be a path, so its folder and drive separators are not invalid.
      invalidChars = invalidChars.Replace(Path.DirectorySeparatorChar.ToString(), "").Replace(Path.AltDirectorySeparatorChar.ToString(), "").Replace(Path.VolumeSeparatorChar.ToString(), "");

      // Commas are rejected as well, so "a,b.txt" returns true.
      invalidChars += ",";

      for (int i = 0; i < invalidChars.Length; i++)
      {
        string charStr = invalidChars[i].ToString();

        if (inStr.Contains(charStr) == true)
          return true;
      }

      return false;
    }
  }
}
