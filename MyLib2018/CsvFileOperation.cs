/*
 * Reads a text file into tList by passing each line to a caller-supplied parse delegate, and
 * writes tList back by formatting each item with another delegate. FirstRead decides whether the
 * first line is a header that passes through TitleProssces into titles and is written back first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace MyLib2018
{
    public class CsvCtl<T>
    {
        private string _filePath = "";
        public string titles;
        public CsvCtl(string filePath)
        {
            _filePath = filePath;
        }
        public List<T> tList = new List<T>();
        public Dictionary<string, T> tDic = new Dictionary<string, T>();
        /// <summary>
        /// When true, the first line read goes to titles instead of tList, and WriteFile writes
        /// titles as its first line.
        /// </summary>
        public bool FirstRead = false;//True 为第一数据有字段行
        /// <summary>
        /// 创建路径
        /// </summary>
        /// <param name="dirName"></param>
        public void CreateDir(string dirName)
        {
            DirectoryInfo dir = new DirectoryInfo(dirName);
            if (!dir.Exists) dir.Create();
        }
        public delegate T String2T(string str);
        public String2T String2TClass = null;//数据结构转换方法 从内容行分解为收藏数据 
        public delegate string T2String(T t);
        public T2String TClass2String = null;//数据转换为内容行 将收藏数据的 转换为csv数据

        public delegate string StringProssces(string str);
        public StringProssces TitleProssces = null;//如果存在字段行, 允许用户自已分析 不操作时只返回返回传入的

        /// <summary>
        /// 读取
        /// </summary>
        public void ReadFile()
        {
            if (!File.Exists(_filePath))
            {
                // With no file, tList is left as it is and titles gets TitleProssces's result for
                // an empty string, or null if it is unset.
                titles = TitleProssces?.Invoke("");
                return;
            }
            string[] content = File.ReadAllLines(_filePath);
            tList.Clear();
            int i = 0;
            foreach (string s in content)
            {
                if (i == 0 && FirstRead)
                {
                    titles = TitleProssces?.Invoke(s);
                }
                else
                {
                    // A line whose conversion throws is skipped silently, so tList can hold fewer
                    // items than the file has lines.
                    try
                    {
                        tList.Add(String2TClass(s));
                    }
                    catch
                    {

                    }
                }
                i++;
            }
        }

        /// <summary>
        /// 写入
        /// </summary>
        public void WriteFile()
        {
            // Slot 0 holds titles; with two items the array has three lines, and the items fill
            // slots 1 and 2.
            string[] lines = new string[tList.Count + 1];
            lines[0] = titles;

            for (int i = 1; i <= tList.Count; i++)
            {
                lines[i] = TClass2String(tList[i - 1]);
            }

            File.WriteAllLines(_filePath, FirstRead ? lines : lines.Skip(1));
        }

    }
}
