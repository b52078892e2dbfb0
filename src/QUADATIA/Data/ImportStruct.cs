using System.Collections.Generic;

namespace QUADATIA.Data
{
    #region 可选格式输出信息结构
    /// <summary>
    /// 自定义格式数据输出接口
    /// </summary>
    public interface ICustomOutPut
    { 
        /// <summary>
        /// Returns the text for one data index, formatted with the given precision and angle unit,
        /// in CSV form when isCSV is true.
        /// </summary>
        string GetString(int index,string precision,AngleType agType,bool isCSV);

        /// <summary>
        /// Builds the list of input strings this output format works from.
        /// </summary>
        List<string> InitialInPutList();
        /// <summary>
        /// 输入文件的标签字符串
        /// </summary>
        string TagString{get;}
        /// <summary>
        /// 支持的数据索引列表
        /// </summary>
        List<int> IndexList { get; set; }
    }
    #endregion
    #region 可扩展的格式导入信息结构
    /// <summary>
    /// 自定义格式数据导入接口
    /// </summary>
    public interface ICustomImport
    { 
        /// <summary>
        /// Holds the strings produced by Initial, read only to callers.
        /// </summary>
        List<string> StringList { get;}
        /// <summary>
        /// 输入文件的标签字符串
        /// </summary>
        string TagString{get;}
        /// <summary>
        /// 初始化数据导入字符串列表
        /// </summary>
        bool Initial(string[] items, List<string> OutPutList, AngleType agType);
        /// <summary>
        /// 支持的数据索引列表
        /// </summary>
        List<int> ImportList { get; set; }
    }
    #endregion
}
