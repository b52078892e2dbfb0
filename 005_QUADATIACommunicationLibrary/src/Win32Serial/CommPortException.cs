using System;
using QUADATIA.Win32;
using QUADATIA.Interface;

namespace QUADATIA.CommunicationLibrary.Win32Serial
{
    //串口操作异常类
    public class CommPortException : Exception
    {
    }
}
