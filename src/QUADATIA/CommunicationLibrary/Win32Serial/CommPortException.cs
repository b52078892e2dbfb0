using System;
using QUADATIA.Win32;

namespace QUADATIA.CommunicationLibrary.Win32Serial
{
    //串口操作异常类
    public class CommPortException : Exception
    {
    }
}
