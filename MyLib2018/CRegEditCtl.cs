using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace MyLib2018
{
    /// <summary>
    /// Uses two stores under HKEY_CURRENT_USER. SOFTWARE\&lt;keyName&gt; holds a stored path value.
    /// regListPath\folderName, by default the per-user Run key, holds startup entries.
    /// </summary>
    public class CRegEditCtl
    { 
 
        private string keyName = "NRConfigSoft";
        private string regListPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion";
        private string folderName = "Run";
        private string valueName = @"D:\BradaTra\NRBackground\NRBackgroundSoft.exe";

    	public CRegEditCtl()
    	{ 
             
        }


        /// <summary>
        /// 服务器路径写入功能
        /// </summary>
        /// <param name="valName">路径值</param>
        public CRegEditCtl(string valName)
        {
            string dbPath = GetDBPath(keyName);
            if (dbPath != null && dbPath != "")
            {
            }
            else
            {
                CreateKey(keyName);
                WriteRegedit(keyName, keyName, valName);
            }

        }

        /// <summary>
        /// 加入开机启动文件
        /// </summary>
        /// <param name="keyName">名</param>
        /// <param name="valueName">路径值</param>
        public CRegEditCtl(string keyName, string valueName)
    	{
            this.keyName = keyName;
            this.valueName = valueName;

            WriteRegList(this.keyName, this.valueName);
        }

        /// <summary>
        /// regListPath and folderName must be set before WriteRegList, which reads them through
        /// WTRegedit and GetRegistData.
        /// </summary>
        public CRegEditCtl(string keyName, string regListPath, string folderName, string valueName)
        {
            this.keyName = keyName;
            this.regListPath = regListPath;
            this.folderName = folderName;
            this.valueName = valueName;

            WriteRegList(this.keyName, this.valueName);
        }


        #region"路径"

        //注册表中获取指定键的值 
        public string GetDBPath(string keyName)
        {
            //需要操作的目录名
            string valCtl = "";

            RegistryKey currentUser = Registry.CurrentUser;
            RegistryKey subKey = currentUser.OpenSubKey(@"SOFTWARE\" + keyName, true);
            // A missing key or value throws NullReferenceException, which is caught here, so both
            // cases return an empty string.
            try
            {
                valCtl = subKey.GetValue(keyName).ToString();
            }
            catch
            {

            }

            return valCtl;

        }

        //注册表中创建键 
        public void CreateKey(string keyName)
        {
            //需要操作目录名，如果不存在会创建
            RegistryKey currentUser = Registry.CurrentUser;
            // CreateSubKey opens the key if it already exists, so repeated calls do not fail.
            RegistryKey subKey = currentUser.CreateSubKey(@"SOFTWARE\" + keyName);

        }
        /// <summary>
        /// 向已有的路径与指定的键写入值
        /// </summary>
        /// <param name="keyName">键名</param>
        /// <param name="name">键值</param>
        /// <param name="tovalue">键对应的值</param>
        public void WriteRegedit(string keyName, string name, string tovalue)
        {

            //需要操作的目录名
            RegistryKey currentUser = Registry.CurrentUser;
            //打开已有目录
            RegistryKey subKey = currentUser.OpenSubKey(@"SOFTWARE\" + keyName, true);
            // OpenSubKey returns null when the key is absent, so CreateKey must run first.
            subKey.SetValue(name, tovalue);
        }
        /// <summary>
        /// 读取指定键的值
        /// </summary>
        /// <param name="keyName">键</param>
        /// <param name="name">值名</param>
        /// <returns></returns>
        public object ReadRegedit(string keyName, string name)
        {
            //需要操作的目录名
            RegistryKey currentUser = Registry.CurrentUser;
            //打开已有目录
            RegistryKey subKey = currentUser.OpenSubKey(@"SOFTWARE\" + keyName, true);
            // Null for a missing key. GetValue also yields null for a missing value.
            if (subKey == null)
                return null;
            else
                return subKey.GetValue(name);
        }

        /// <summary>
        /// 删除系统键
        /// </summary>
        /// <param name="keyName"></param>
        public void DeleteKey(string keyName)
        {
            //需要操作的目录名
            RegistryKey currentUser = Registry.CurrentUser;

            try
            {
                // DeleteSubKey throws if the key is missing or has subkeys. Both are swallowed,
                // and in the second case the key stays in place.
                currentUser.DeleteSubKey(@"SOFTWARE\" + keyName);
            }
            catch { }

        }

        #endregion

        #region"开机"
        /// <summary>
        /// Writes only when no value exists yet, so an existing entry with another path still
        /// returns true. Returns false only when the read-back after writing is empty.
        /// </summary>
        public bool WriteRegList(string regKey, string regValue)  //写入当前路径于开机自启
        {
            if (GetRegistData(regKey) == "")          //如果查询到没有键值就写进去
            {
                WTRegedit(regKey, regValue);
                if (GetRegistData(regKey) == "")     //如果无法写入
                {
                    return false;
                }
                else //如果写入成功
                {
                    return true;
                }
            }
            else //如果查询到键值
            {
                return true;
            }
        }


        //写进注册表
        public void WTRegedit(string name, string tovalue)
        {
            //需要操作的目录名，如果不存在会创建
            RegistryKey currentUser = Registry.CurrentUser;
            // CreateSubKey creates any missing part of the path.
            RegistryKey regListKey = currentUser.CreateSubKey(regListPath);
            
            RegistryKey run = regListKey.CreateSubKey(folderName);
            run.SetValue(name, tovalue);
            run.Close();
            regListKey.Close();
        }


        //获取指定键对应的值
        public string GetRegistData(string name)
        {
            //需要操作的目录名
            string valCtl = "";
            RegistryKey currentUser = Registry.CurrentUser;

            RegistryKey regListKey = currentUser.OpenSubKey(regListPath, true);
            RegistryKey run = regListKey?.OpenSubKey(folderName, true);
            // A missing key, subkey or value all end in the catch and give an empty string.
            try
            {
                valCtl = run.GetValue(name).ToString();
            }
            catch
            {

            }
            return valCtl;
        }

        //删除指定开机项
        public void DeleteRegist(string name)
        {
            string[] subkeyNames;
            //需要操作的目录名
            RegistryKey currentUser = Registry.CurrentUser;
            RegistryKey regListKey = currentUser.OpenSubKey(regListPath, true);
            RegistryKey run = regListKey?.OpenSubKey(folderName, true);
            if (run == null)
                return;
            
            subkeyNames = run.GetValueNames();

            foreach (string subKey in subkeyNames)
            {
                // string == is case-sensitive while registry value names are not, so a name
                // differing only in case is left in place.
                if (subKey == name)
                    run.DeleteValue(name, false);
            }
        }


        /// <summary>
        /// 判断开机项是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsRegeditExit(string name)
        {
            bool exist = false;
            string[] subkeyNames;

            RegistryKey currentUser = Registry.CurrentUser;
            RegistryKey regListKey = currentUser.OpenSubKey(regListPath, true);
            RegistryKey run = regListKey?.OpenSubKey(folderName, true);
            if (run == null)
                return exist;


            subkeyNames = run.GetValueNames();//取得该项下所有值名的数组

            Console.WriteLine("读出的数组长度：" + subkeyNames.Length);

            foreach (string keyName in subkeyNames)           //遍历整个数组
            {
                Console.WriteLine("在判断函数里打印读到的键值:" + keyName);
                // Same case-sensitive match as in DeleteRegist.
                if (keyName == name)
                {
                    exist = true;
                    return exist;
                }
            }
            return exist;
        }

        #endregion

    }
}
