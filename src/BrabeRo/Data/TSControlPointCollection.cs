/*
 * Keeps control points in a list and saves them as text files made of a header line carrying
 * fileIDString and a version, followed by one ToString line per point. SaveFile and LoadFile work
 * on the collection's FileFullPath, and AppendFile adds a single point line to that same file.
 * ExportCsvFile and ImportCsvFile do the same for a chosen path, but they also write or skip a
 * column title line after the header. Both readers match the first line against a pattern built
 * around fileIDString, take the version from the matched text, clear the list, then add each line
 * that TryParse accepts.
 */
namespace BrabeRo.Data
{
    using OJZVkWTk3hafWeRoPK;
    using QUADATIA.Data;
    using QUADATIA.Properties;
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class TSControlPointCollection : HDPointCollection<TSControlPoint>
    {
        public override bool AppendFile(TSControlPoint p)
        {
            // Opens, appends and closes on every call, so the new line lands at the end without
            // rewriting earlier points; LoadFile creates the file with its header through SaveFile
            // when it is missing.
            StreamWriter writer = File.AppendText(base.FileFullPath);
            writer.WriteLine(p.ToString());
            writer.Close();
            return true;
        }

        public override bool ExportCsvFile(string filePath)
        {
            StreamWriter writer = File.CreateText(filePath);
            // This uses the WriteLine(format, arg) overload, so version is substituted into the
            // combined header string rather than appended to it.
            writer.WriteLine(base.fileIDString + NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0xe56), this.version);
            writer.WriteLine(Resources.Txt_TSStake_Title);
            foreach (TSControlPoint hdp in this)
            {
                writer.WriteLine(hdp.ToString());
            }
            writer.Close();
            return true;
        }

        public override bool ImportCsvFile(string filePath)
        {
            StreamReader reader = null;
            try
            {
                reader = File.OpenText(filePath);
                // An empty file returns false before anything is cleared, so the current points
                // stay in place.
                if (reader.Peek() == -1)
                {
                    reader.Close();
                    return false;
                }
                string line = reader.ReadLine();
                Match match = Regex.Match(line, NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x8bc) + this.fileIDString + NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x8c8));
                int version = 0;
                // A first line that does not match the header pattern is rejected with false and
                // the list is left unchanged.
                if (match.Success)
                {
                    version = int.Parse(match.Value);
                }
                else
                {
                    reader.Close();
                    return false;
                }
                // Clearing happens only after the header is accepted, so picking a wrong file
                // never empties the collection.
                base.Clear();
                // The second line is the column title written by ExportCsvFile.
                reader.ReadLine();
                while (reader.Peek() != -1)
                {
                    line = reader.ReadLine();
                    TSControlPoint result;
                    // Lines that TryParse rejects are skipped silently instead of failing the
                    // whole import.
                    if (TSControlPoint.TryParse(version, line, out result))
                    {
                        base.Add(result);
                    }
                }
            }
            catch
            {
                // Any exception, such as from opening the file or int.Parse, returns false; if it
                // happens after Clear, the list holds only the points added so far.
                return false;
            }
            finally
            {
                // The early returns above already closed the reader, and this closes it again;
                // StreamReader.Close tolerates a second call.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return true;
        }

        public override bool LoadFile()
        {
            // A missing file is created with only the header through SaveFile and reported as
            // false, since nothing was loaded.
            if (!File.Exists(base.FileFullPath))
            {
                this.SaveFile();
                return false;
            }
            StreamReader reader = null;
            try
            {
                reader = File.OpenText(base.FileFullPath);
                if (reader.Peek() == -1)
                {
                    reader.Close();
                    return false;
                }
                string line = reader.ReadLine();
                Match match = Regex.Match(line, NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x8bc) + this.fileIDString + NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x8c8));
                int version = 0;
                if (match.Success)
                {
                    version = int.Parse(match.Value);
                }
                else
                {
                    reader.Close();
                    return false;
                }
                base.Clear();
                // Unlike ImportCsvFile, no title line is skipped here, because SaveFile writes
                // none.
                while (reader.Peek() != -1)
                {
                    line = reader.ReadLine();
                    TSControlPoint result;
                    if (TSControlPoint.TryParse(version, line, out result))
                    {
                        base.Add(result);
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return true;
        }

        public override bool SaveFile()
        {
            StreamWriter writer = File.CreateText(base.FileFullPath);
            writer.WriteLine(base.fileIDString + NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x856) + this.version.ToString() + NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x866));
            foreach (TSControlPoint hdp in this)
            {
                writer.WriteLine(hdp.ToString());
            }
            writer.Close();
            return true;
        }

        public TSControlPoint this[string ptName]
        {
            get
            {
                // The search runs backwards, so with duplicate names the getter returns, and the
                // setter replaces, the point added last; an unknown name gives null, and the
                // setter then does nothing.
                for (int i = base.Count - 1; i >= 0; i--)
                {
                    if (this[i].PointName == ptName)
                    {
                        return this[i];
                    }
                }
                return null;
            }
            set
            {
                for (int i = base.Count - 1; i >= 0; i--)
                {
                    if (this[i].PointName == ptName)
                    {
                        this[i] = value;
                        return;
                    }
                }
            }
        }

        public override string DefaultFileName
        {
            get
            {
                // The default file name is a fixed stem followed by ExtName, so changing the
                // extension changes both.
                return (NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0xa42) + this.ExtName);
            }
        }

        public override string ExtName
        {
            get
            {
                return NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0xe92);
            }
        }

        /// <summary>
        /// This is the version that SaveFile and ExportCsvFile write; reading a file does not
        /// update it, because the parsed header version is only passed on to TryParse.
        /// </summary>
        public int Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
    }
}
