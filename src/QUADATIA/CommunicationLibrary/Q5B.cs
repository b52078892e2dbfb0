namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Q5B控制器，无内置型号说明。
    /// </summary>
    public class Q5B : HpcType
    {
    }

    /// <summary>
    /// QminiM3B控制器，无内置型号说明。
    /// </summary>
    public class QminiM3B : HpcType
    {
    }
}
