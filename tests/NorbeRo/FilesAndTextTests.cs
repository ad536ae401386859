using System;
using System.Collections.Generic;
using System.IO;
using NorbeRo;
using Xunit;

namespace NorbeRoTests
{
    [Collection("ProcessWideState")]
    public class FilesAndTextTests
    {
        [Fact]
        public void FileStringAndTimeHelpers_doTheirJobs()
        {
            string dir = LoggingTests.NewDir();
            FileIO.WriteStringToFile(dir + "\\a.txt", "abc");
            FileIO.WriteStringToFile(dir + "\\sub\\b.rtf", "xy");
            FileIO.WriteStringToFile(dir + "\\noext", "");
            List<string> all = FileIO.GetTreeFiles(dir);
            all.Sort();
            Assert.Equal(new[] { dir + "\\a.txt", dir + "\\noext", dir + "\\sub\\b.rtf" }, all);
            List<FILEINFO> rtfs = FileIO.GetTreeFILEINFOs(dir, "rtf");
            Assert.Equal("b.rtf", Assert.Single(rtfs).m_fileName);
            Assert.Equal(2, rtfs[0].m_fileSize);
            Assert.Equal("abc", FileIO.GetFileContentsAsString(dir + "\\a.txt"));
            Assert.Equal("", FileIO.GetFileContentsAsString(dir + "\\missing.txt"));
            Assert.False(FileIO.DoesStringContain_invalidFileNameOrFilePathChars(dir + "\\a.txt"));
            Assert.True(FileIO.DoesStringContain_invalidFileNameOrFilePathChars("a,b.txt"));
            string copyDir = LoggingTests.NewDir();
            FileIO.WriteStringToFile(copyDir + "\\sub\\b.rtf", "old");
            using (new FileStream(copyDir + "\\sub\\b.rtf", FileMode.Open, FileAccess.Read, FileShare.None))    // a subfolder's file in use
            {
                Assert.False(FileIO.CopyAllFilesInDirToDir(dir, copyDir, false));
            }

            int[] ints = null;
            Assert.True(StringFuncs.ReadCommaSeperatedIntsFromString("4, 5,6", 3, ref ints));
            Assert.Equal(new[] { 4, 5, 6 }, ints);
            List<int> read = new List<int>();
            Assert.Equal(2, CSscanf.Scan("x=-3 y=7", "x={0} y={1}", ref read));
            Assert.Equal(new[] { -3, 7 }, read);

            DateTime when = new DateTime(2024, 2, 29, 13, 5, 9, 42);
            DateTime back;
            Assert.True(TimeFuncs.StringToDateTime(TimeFuncs.GetLongDataAndTimeStr_withMsecs(when), out back));
            Assert.Equal(when, back);
            TimedAction action = new TimedAction(TimeSpan.FromHours(1));
            Assert.True(action.IsTimeToRun_andReset());
            Assert.False(action.IsTimeToRun_andReset());
        }

        [Fact]
        public void Deliveries_saveAndLoadThroughTagFiles()
        {
            string old = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(LoggingTests.NewDir());
            try
            {
                SingleDayDelivery day = new SingleDayDelivery();
                day.CreateRandomDeliveries();
                day.SaveDeliveries();
                string saved = day.WriteSingleDayDeliveries_toXMLstring();
                Assert.Contains("ZZ1234", saved);

                SingleDayDelivery loaded = new SingleDayDelivery();
                loaded.LoadDeliveries();
                Assert.Equal(saved, loaded.WriteSingleDayDeliveries_toXMLstring());

                List<SingleTAG> tags;
                TAGreader.ReadAllTopLevelTAGS_fromString("note <> <A>x</A>", out tags);    // an empty pair is no tag
                Assert.Equal("x", Assert.Single(tags).m_TAGcontents);
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }

        [Fact]
        public void LegacyTags_andIdPasswordFile_roundTrip()
        {
            List<string> tags = new List<string> { "%NAME%", "%NUM%" };
            List<string> data = new List<string> { "Ann", "42" };
            string template = "name %NAME%; num %NUM%;";
            string filled = TAG_fileWriter_legacyVersion.FillTemplateTags(ref template, ref tags, ref data);
            Assert.Equal("name Ann; num 42;", filled);
            List<string> readBack = null;
            TAG_fileReader_legacyVersion.ReadFileString("%NAME%Ann;%NUM%42;", ref tags, ref readBack, ';');
            Assert.Equal(data, readBack);
            List<string> oneCharTags = new List<string> { "#", "%NUM%" };
            string oneCharTemplate = "a #; b %NUM%;";
            Assert.Equal("a Ann; b 42;", TAG_fileWriter_legacyVersion.FillTemplateTags(ref oneCharTemplate, ref oneCharTags, ref data));
            TAG_fileReader_legacyVersion.ReadFileString("#Ann;%NUM%42;", ref oneCharTags, ref readBack, ';');
            Assert.Equal(data, readBack);

            string dir = LoggingTests.NewDir() + "\\";
            IDandPasswordHolder holder = new IDandPasswordHolder(dir, "id.txt", null);
            holder.m_clientID = "client7";
            holder.m_password = IDandPasswordHolder.CreateRandomPassword();
            holder.SaveIDandPasswordFile();
            IDandPasswordHolder loaded = new IDandPasswordHolder(dir, "id.txt", null);
            loaded.LoadIDandPasswordFile();
            Assert.Equal("client7", loaded.m_clientID);
            Assert.Equal(holder.m_password, loaded.m_password);
        }

        [Fact]
        public void IdPasswordHolder_logsAMissingFileWithoutTheArgumentsArray()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            string dir = LoggingTests.NewDir() + "\\{draft}\\";    // a brace in the text is not a format item
            CRtfLogger logger = new CRtfLogger(false, LoggingTests.NewDir(), "log.rtf");
            new IDandPasswordHolder(dir, "missing.txt", logger).LoadIDandPasswordFile();
            Assert.Equal("cannot load client ID. " + dir + "missing.txt does not exist.",
                logger.m_screenMessageList.m_messageList[1].m_message);
        }

        [Fact]
        public void XmlSerializer_roundTripsThroughFileAndString()
        {
            List<string> original = new List<string> { "café", "naïve" };
            string file = Path.Combine(LoggingTests.NewDir(), "x.xml");
            Assert.True(XMLserializer.SerializeObject_toXMLfile(original, file));
            Assert.Equal(original, XMLserializer.DeSerializeXMLfile_toObject(file, typeof(List<string>)));

            string xml;
            Assert.True(XMLserializer.Serialize_toMemString(original, out xml, typeof(List<string>)));
            Assert.Equal(original, XMLserializer.Deserialize_fromMemString(xml, typeof(List<string>)));
        }
    }
}
