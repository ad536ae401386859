/*
 * Holds one file found by a directory scan (name, folder, size and a FileInfo), with a copy
 * constructor and a helper that joins two result lists.
 */
using System.Collections.Generic;
using System.IO;

namespace NorbeRo
{
  public class FILEINFO
  {
    public string m_fileName = "";
    public string m_path = "";
    public long m_fileSize = -1;
    public FileInfo m_fileInfo = null;

    public FILEINFO()
    {
    }

    public FILEINFO(FILEINFO src)
    {
      CopyFromSrc(src);
    }

    public void CopyFromSrc(FILEINFO src)
    {
      m_fileName = src.m_fileName;
      m_path = src.m_path;
      m_fileSize = src.m_fileSize;
      m_fileInfo = new FileInfo(src.m_fileInfo.FullName);
    }


    public static List<FILEINFO> combineFILEINFOlists(List<FILEINFO> list1, List<FILEINFO> list2)
    {
      // A null list gives back the other one as is; otherwise list1 itself is extended and
      // returned, sharing list2's items.
      if (list1 == null)
        return list2;
      if (list2 == null)
        return list1;

      for (int i = 0; i < list2.Count; i++)
      {
        list1.Add(list2[i]);
      }

      return list1;
    }
  }
}
