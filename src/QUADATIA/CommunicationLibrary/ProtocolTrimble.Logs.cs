/*
 * Turns requests for position, satellite, DOP, base-station and time output into Trimble GSOF
 * command records, sends them to the receiver, and reads big-endian numbers out of received byte
 * buffers. Each Log method follows the same path: it builds one or more CommandGSOF records, maps
 * the LogType to a frequency, and tags the records with the shared Port. It then wraps them in an
 * application file with Trimble.CreateApplicationFile, turns that file into raw bytes with
 * Trimble.GetAppFileCommand, and writes those bytes through SendDatas. SetRTKMode uses the same
 * path with a GeneralControlRecord instead of GSOF records.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using QUADATIA.Data;
using QUADATIA.CommunicationLibrary.Time;
using static QUADATIA.CommunicationLibrary.Trimble;
using QUADATIA.CommunicationLibrary;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {
        /// <summary>
        /// Requests three GSOF outputs in one application file: BLH position, SIGMA precision and
        /// POSITIONING_TIME. All three share the same rate and port, so one call turns them on,
        /// turns them off, or asks for a single shot of each together.
        /// </summary>
        public override void LogPos(LogType logType, float intervalSecond)
        {
            CommandGSOF cmdGSOF, req_GsofSensor, req_GsofUnits;

            List<ITrimbleSerialize> lstCmds = new List<ITrimbleSerialize>();

            cmdGSOF = new CommandGSOF();
            req_GsofUnits = new CommandGSOF();
            req_GsofSensor = new CommandGSOF();

            cmdGSOF.Flag = CommandGSOF.GSOF_FLAG.BLH;
            req_GsofUnits.Flag = CommandGSOF.GSOF_FLAG.SIGMA;//xyz的精度
            req_GsofSensor.Flag = CommandGSOF.GSOF_FLAG.POSITIONING_TIME;

            // A logType outside the three handled cases leaves each Frequency at whatever a new
            // CommandGSOF holds, and intervalSecond is read only for LogType.interval.
            switch (logType)
            {
                case LogType.once:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_ONCE;
                        req_GsofUnits.Frequency = CommandFrequency.MS_ONCE;
                        req_GsofSensor.Frequency = CommandFrequency.MS_ONCE;
                        break;
                    }
                case LogType.cancel:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_OFF;
                        req_GsofUnits.Frequency = CommandFrequency.MS_OFF;
                        req_GsofSensor.Frequency = CommandFrequency.MS_OFF;
                        break;
                    }
                case LogType.interval:
                    {
                        // The interval in milliseconds is rounded up to the next rate the
                        // frequency enum offers, so 0.5 s becomes MS____500.
                        cmdGSOF.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        // The float-to-int cast truncates toward zero before ParseCommandFrequency
                        // picks a rate, so 2.5 s gives 2500 ms and 0.0019 s gives 1 ms.
                        req_GsofUnits.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        req_GsofSensor.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        break;
                    }
            }

            //-------------------------------------------
            cmdGSOF.port = Port;//将哪个端口输出
            req_GsofUnits.port = Port;
            req_GsofSensor.port = Port;

            // All three records share one file, so GetAppFileCommand yields a single byte array
            // and SendDatas is called once for the whole request.
            lstCmds.Add(cmdGSOF);
            lstCmds.Add(req_GsofUnits);
            lstCmds.Add(req_GsofSensor);


            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        /// <summary>
        /// Requests the SV_DETAILED_INFO GSOF record alone, using the same frequency mapping and
        /// send path as LogPos.
        /// </summary>
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
            CommandGSOF cmdGSOF = new CommandGSOF();

            switch (logType)
            {
                case LogType.once:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_ONCE;
                        break;
                    }
                case LogType.cancel:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_OFF;
                        break;
                    }
                case LogType.interval:
                    {
                        cmdGSOF.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        break;
                    }
            }

            // Port and Flag are both assigned before the list is handed to CreateApplicationFile,
            // so the order of these two assignments between themselves does not matter.
            cmdGSOF.port = Port;
            //-------------------------------------------
            cmdGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_DETAILED_INFO;//卫星种类、有效数目

            List<ITrimbleSerialize> lstCmds = new List<ITrimbleSerialize>();
            lstCmds.Add(cmdGSOF);

            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        /// <summary>
        /// Requests the PDOP GSOF record on its own, with the frequency mapping and send path
        /// shared by the other Log methods.
        /// </summary>
        public override void LogPdop(LogType logType, float intervalSecond)
        {
            CommandGSOF cmdGSOF = new CommandGSOF();

            switch (logType)
            {
                case LogType.once:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_ONCE;
                        break;
                    }
                case LogType.cancel:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_OFF;
                        break;
                    }
                case LogType.interval:
                    {
                        cmdGSOF.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        break;
                    }
            }

            cmdGSOF.port = Port;
            //-------------------------------------------
            cmdGSOF.Flag = CommandGSOF.GSOF_FLAG.PDOP;//GP信息: GDOP,PDOP,HDOP,VDOP,TDOP 

            List<ITrimbleSerialize> lstCmds = new List<ITrimbleSerialize>();
            lstCmds.Add(cmdGSOF);

            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        /// <summary>
        /// Requests the BASEINFO GSOF record alone, through the same frequency mapping and send
        /// path as the other Log methods.
        /// </summary>
        public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {
            CommandGSOF cmdGSOF = new CommandGSOF();
            switch (logType)
            {
                case LogType.once:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_ONCE;
                        break;
                    }
                case LogType.cancel:
                    {
                        cmdGSOF.Frequency = CommandFrequency.MS_OFF;
                        break;
                    }
                case LogType.interval:
                    {
                        cmdGSOF.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f));
                        break;
                    }
            }

            cmdGSOF.port = Port;
            //输出基站信息
            //-------------------------------------------
            cmdGSOF.Flag = CommandGSOF.GSOF_FLAG.BASEINFO;//基站信息记录

            List<ITrimbleSerialize> lstCmds = new List<ITrimbleSerialize>();
            lstCmds.Add(cmdGSOF);

            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        /// <summary>
        /// Requests the CURRENT_TIME GSOF record alone, so a cancel call sends MS_OFF for this one
        /// record type only.
        /// </summary>
        public override void LogDateTime(LogType logType, float intervalSecond)
        {
            CommandGSOF cmdGSOF = new CommandGSOF();
            switch (logType) 
            { 
                case LogType.once: 
                    { cmdGSOF.Frequency = CommandFrequency.MS_ONCE; 
                        break;
                    } 
                case LogType.cancel: 
                    { 
                        cmdGSOF.Frequency = CommandFrequency.MS_OFF; 
                        break; 
                    } 
                case LogType.interval: 
                    { 
                        cmdGSOF.Frequency = Trimble.ParseCommandFrequency((int)(intervalSecond * 1000f)); 
                        break;
                    } 
            } 
            
            cmdGSOF.port = Port;
            //-------------------------------------------
            cmdGSOF.Flag = CommandGSOF.GSOF_FLAG.CURRENT_TIME;//当前时间

            List<ITrimbleSerialize> lstCmds = new List<ITrimbleSerialize>();
            lstCmds.Add(cmdGSOF);

            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        /// <summary>
        /// Clears the base-station flag in the parsed message state without sending anything to the
        /// receiver.
        /// </summary>
        public override void FixNone()
        {
            // The as cast yields null if Msg is not a TrimbleData, and the next line would then
            // throw a NullReferenceException, so Msg must hold a TrimbleData when this is called.
            var msg = this.Msg as TrimbleData;

            msg.m_bl_IsBase = false;
        }

        /// <summary>
        /// 设置RTK模式的参数
        /// </summary>
        /// <param name="isSyn">是否是同步RTK</param>
        /// <param name="ecutoff">截止高度角</param>
        public void SetRTKMode(bool isSyn, int ecutoff)
        {
            //-------------------------------------------
            //输出信息和类型
            var generalRC = new GeneralControlRecord();
            // Synchronous RTK maps to the SYNCHRONOUS mode, otherwise LOW_LATENCY.
            generalRC.RtkMode = (isSyn ? RtkMode.SYNCHRONOUS : RtkMode.LOW_LATENCY);
            // The cast keeps only the low eight bits. In the default unchecked context, a mask
            // above 255 wraps, so 300 becomes 44, and -1 becomes 255.
            generalRC.ElevlationMask = (byte)ecutoff;
            // Measurement rate and solution filter are fixed at 1 Hz and ALL_TYPE, so only the RTK
            // mode and the elevation mask come from the arguments.
            generalRC.MeasurementRate = MeasurementRate.Hz1;
            generalRC.Pse = Positioning_Solution_Filter.ALL_TYPE ;

            var lstCmds = new List<ITrimbleSerialize>();
            // The single record goes through the same application-file path as the GSOF requests,
            // so the receiver gets all settings in one SendDatas call.
            lstCmds.Add(generalRC);

            //-------------------------------------------
            //生成的命令文件（批处理文件）
            byte[] cmdFile = Trimble.CreateApplicationFile(lstCmds);

            //解析批处理文件，并返回真正的字节
            byte[] ExecuteCmd = Trimble.GetAppFileCommand(cmdFile);

            //将解析的结果发送出去
            this.SendDatas(ExecuteCmd, 0, ExecuteCmd.Length);
        }

        #region 静态数据转化
        /// <summary>
        /// Reads an 8-byte big-endian double starting at index. Index plus 8 must not exceed
        /// buf.Length, or Array.Copy throws an ArgumentException. buf itself is left unchanged
        /// because the bytes are reversed in a copy.
        /// </summary>
        public static double GetDouble(byte[] buf, int index)
        {
            byte[] bufr = new byte[8];//double为8字节
            Array.Copy(buf, index, bufr, 0, 8);//从指定的下标开始复制8个字节到目的地址空间
            // Reversal turns big-endian wire order into the little-endian order BitConverter
            // reads, which assumes BitConverter.IsLittleEndian is true; the same step is used in
            // all four converters.
            Array.Reverse(bufr);//翻转。通过结果，与1028对比，结果正确
            return BitConverter.ToDouble(bufr, 0);
        }

        /// <summary>
        /// Same copy-and-reverse approach for a 4-byte big-endian float, so index must leave at
        /// least 4 bytes in buf.
        /// </summary>
        public static float GetSingle(byte[] buf, int index)
        {
            byte[] bufr = new byte[4];//float为4字节
            Array.Copy(buf, index, bufr, 0, 4);//从指定的下标开始复制4个字节到目的地址空间
            Array.Reverse(bufr);//翻转。通过结果，与1028对比，结果正确
            return BitConverter.ToSingle(bufr, 0);
        }

        /// <summary>
        /// Reads a 4-byte big-endian unsigned integer; for example, the bytes 00 00 01 00 at index
        /// give 256.
        /// </summary>
        public static uint GetUInt32(byte[] buf, int index)
        {
            byte[] bufr = new byte[4];//将uint32按4个字节处理
            Array.Copy(buf, index, bufr, 0, 4);//从指定的下标开始复制4个字节到目的地址空间
            Array.Reverse(bufr);//翻转。通过结果，与1028对比，结果正确
            return BitConverter.ToUInt32(bufr, 0);
        }

        /// <summary>
        /// Reads a 2-byte big-endian unsigned integer: bytes 00 01 are reversed to 01 00, which
        /// BitConverter reads as 1, and bytes 12 34 give 0x1234, that is 4660.
        /// </summary>
        public static UInt16 GetUInt16(byte[] buf, int index)
        {
            byte[] bufr = new byte[2];//uint16为2字节
            Array.Copy(buf, index, bufr, 0, 2);//从指定的下标开始复制2个字节到目的地址空间
            Array.Reverse(bufr);//翻转。通过结果，与1028对比，结果正确
            return BitConverter.ToUInt16(bufr, 0);
        }
        #endregion
    }
}
