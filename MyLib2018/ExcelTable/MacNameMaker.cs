/*
 * Keeps a CSV table of devices keyed by MAC address in configdata/configdata.csv under the working
 * directory. The constructor wires a CsvCtl with the header and row converters, creates the file
 * if it is missing and loads it, writing the file again if reading fails. ModifyRelayBody then
 * adds or updates a row and saves the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace MyLib2018.ExcelTable
{
    public class MacNameMaker
    {
        private const string dirName = "configdata";
        public Dictionary<string, RelayBody> dicRelayBodys = new Dictionary<string, RelayBody>();
        public List<string> Titles = new List<string>();
        public CsvCtl<RelayBody> csvCtl = null;
        public MacNameMaker()
        {
            CreateDir(dirName);
            csvCtl = new CsvCtl<RelayBody>("./configdata/configdata.csv");
            csvCtl.titles = InitTitles();
            csvCtl.FirstRead = true;
            csvCtl.TitleProssces = TitleProssces;
            csvCtl.String2TClass = String2TClass;
            csvCtl.TClass2String = TClass2String;
            // A missing file is created first so the read below has something to open.
            if (!File.Exists("./configdata/configdata.csv"))
                csvCtl.WriteFile();
            try
            {
                csvCtl.ReadFile();
            }
            catch
            {
                // Any exception from reading is swallowed, and the file is written again.
                csvCtl.WriteFile();
            }
        }
        string TitleProssces(string str)
        {
            return str;
        }
        RelayBody String2TClass(string str)
        {
            RelayBody body = new RelayBody();
            string[] strs = str.Split(',');
            body.Id = Convert.ToInt32(strs[0]);
            body.CreateDate = Convert.ToDateTime(strs[1]);
            body.ModifyDate = Convert.ToDateTime(strs[2]);
            body.Mac = strs[3];
            // Fields 0 to 3 and the last two are fixed, so the Length - 6 fields between them form
            // the name; 8 fields with "ab" and "cd" at positions 4 and 5 give the Name "ab,cd".
            body.Name = string.Join(",", strs, 4, strs.Length - 6);   //名称里可能有逗号
            body.OutputNum = strs[strs.Length - 2];
            body.InputNum = strs[strs.Length - 1];
            return body;
        }
        string TClass2String(RelayBody body)
        {
            string str = "";
            str += body.Id.ToString() + ",";
            // Dates use a fixed format that Convert.ToDateTime reads back in String2TClass.
            str += body.CreateDate.ToString("yyyy-MM-dd HH:mm:ss") + ",";
            str += body.ModifyDate.ToString("yyyy-MM-dd HH:mm:ss") + ",";
            str += body.Mac + ",";
            str += body.Name + ",";
            str += body.OutputNum + ",";
            str += body.InputNum;
            return str;
        }

        public void ModifyRelayBody(RelayBody body)
        {
            // Matches on the exact MAC string. A new MAC gets an Id one past the current row
            // count, while an existing row keeps its Id and CreateDate and takes only the new name
            // and channel counts, with the current time as ModifyDate.
            List<RelayBody> bodies = csvCtl.tList.Where(o => o.Mac == body.Mac).ToList();
            if (bodies.Count == 0)
            {
                body.Id = csvCtl.tList.Count + 1;
                csvCtl.tList.Add(body);
            }
            else
            {
                bodies[0].ModifyDate = DateTime.Now;
                bodies[0].Name = body.Name;
                bodies[0].OutputNum = body.OutputNum;
                bodies[0].InputNum = body.InputNum;
            }
            csvCtl.WriteFile();
        }

        private void CreateDir(string dirName)
        {
            DirectoryInfo dir = new DirectoryInfo(dirName);
            if (dir.Exists == false)
                dir.Create();
        }
        private string InitTitles()
        {
            return "序号,创建日期,修改日期,MAC地址,设备名称,Do通道数,Di通道数";
        }
    }
    public class RelayBody
    {
        public int Id { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        public string Mac { get; set; }
        public string Name { get; set; }
        public string OutputNum { get; set; }
        public string InputNum { get; set; }
    }
}
