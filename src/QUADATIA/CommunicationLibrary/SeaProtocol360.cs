/*
 * Drives a device over an ICommunication link using 5-byte command frames (two 0xF0 bytes, a
 * command id and two data bytes), and keeps the device's state in a SeaSetting cache. GetSetting
 * reads the voltage and then a 64-byte binary settings reply, decoding big-endian 16-bit fields
 * into the cache. Each Set method does the reverse: it reads one cached value and sends it.
 * SendSea360Command waits for a binary reply that starts with 0xA0 0xA0, and the SendCommand
 * overloads wait for a text acknowledgement; all of them retry the write and poll every 10 ms
 * until a per-attempt timeout. Callers fill S360Setting before a Set call and read it after
 * GetSetting.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    public class SeaProtocol360:SeaProtocol
    {
        /// <summary>
        /// Link used by every device operation in this class except the three send methods, which
        /// take their link as an argument.
        /// </summary>
        public ICommunication Comm = null;
        /// <summary>
        /// Cache of device values: GetSetting and Get360Vol write it, and the Set methods read it
        /// to build their command data.
        /// </summary>
        public SeaSetting S360Setting;

        /// <summary>
        /// Framing and parsing parameters go to the base class; this constructor only stores the
        /// link and starts with a fresh settings cache.
        /// </summary>
        public SeaProtocol360(ICommunication comm, string name, byte[] head, byte[] end, byte[] mark,
            int s1, int l1, int s2, int l2, int errorIndex, char errorChar, double depthParameter)
            : base(name, head, end, mark, s1, l1, s2, l2, errorIndex, errorChar, depthParameter)
        {
            Comm = comm;
            S360Setting = new SeaSetting();
        }

        /// <summary>
        /// 发送封装的命令
        /// </summary>
        /// <param name="comm">发送命令的通信对象</param>
        /// <param name="command">发送的命令</param>
        /// <param name="ack">发送命令成功后，设备返回的原始内容</param>
        /// <param name="cmdMaxSendTime">命令最大重复次数</param>
        /// <param name="ackWaitMaxMillisecond">最大等待响应毫秒数</param>
        /// <returns>发送成功返回true,否则返回false</returns>
        public bool SendSea360Command(ICommunication comm,byte[] command, byte[] ack, int cmdMaxSendTime, int ackWaitMaxMillisecond)
        {
            // Sends the command up to cmdMaxSendTime times, each time polling for up to
            // ackWaitMaxMillisecond. Succeeds once the received bytes hold 0xA0 0xA0 followed by
            // enough data to fill ack. Example: with a 64-byte ack, A0 A0 must sit at least 64
            // bytes before the end of the data received so far.
            int v = 0, locate = 0, responseTimes = 0;
            byte[] vBuffer=null;
            int waitstart;
            List<byte> dataBuffer = null;

            // The input buffer is discarded only once, before the first attempt, so stale bytes
            // arriving between retries are not discarded.
            comm.DiscardInBuffer();
            dataBuffer= new List<byte>(1024);
            responseTimes = 0;
            while (responseTimes < cmdMaxSendTime)
            {
                if (!comm.IsOpen)
                    return false;
                // Each retry starts matching from an empty buffer, so a partial reply from an
                // earlier attempt cannot be joined to a later one.
                dataBuffer.Clear();
                comm.Write(command, 0, command.Length);
                waitstart = Environment.TickCount;
                while (Environment.TickCount - waitstart < ackWaitMaxMillisecond)
                {
                    if (comm.BytesToRead > 0)
                    {
                        v = comm.BytesToRead;
                        vBuffer = new byte[v];
                        comm.Read(vBuffer, 0, vBuffer.Length);
                        dataBuffer.AddRange(vBuffer);

                        // The whole buffer is rescanned after every read, because the header may
                        // only complete once later bytes arrive.
                        for (locate = 0; locate < dataBuffer.Count; locate++)
                        {
                            // Once fewer than ack.Length bytes remain from this position, no match
                            // here or later could fill ack, so the scan stops and waits for more
                            // data.
                            if ((dataBuffer.Count - locate) < ack.Length)
                                break;
                            if (dataBuffer[locate] == 0xA0 && locate < (dataBuffer.Count - 1) && dataBuffer[locate + 1] == 0xA0)
                            {
                                // Copies exactly ack.Length bytes starting at the header, so
                                // ack[0] and ack[1] are both 0xA0 on success.
                                Array.Copy(dataBuffer.ToArray(), locate, ack, 0, ack.Length);
                                return true;
                            }
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }
                responseTimes++;
            }
            return false;
        }

        public bool SendCommand(ICommunication comm,byte[] cmd, string ack, int sendtime, int waitackms)
        {
            // Returns true as soon as the text received so far contains ack, compared
            // case-insensitively. The text builder is not cleared between retries, so an
            // acknowledgement split across attempts still counts.
            int i = 0;
            int waitstart;
            System.Text.StringBuilder resultbuilder=null;

            comm.DiscardInBuffer();
            resultbuilder = new System.Text.StringBuilder(1024);
            for (i = 0; i < sendtime; i++)
            {
                if (!comm.IsOpen)
                    return false;
                comm.Write(cmd, 0, cmd.Length);
                waitstart = Environment.TickCount;
                while (Environment.TickCount - waitstart < waitackms)
                {
                    if (comm.BytesToRead > 0)
                    {
                        resultbuilder.Append(comm.ReadExisting());
                        if (resultbuilder.ToString().IndexOf(ack, StringComparison.OrdinalIgnoreCase) != -1)
                            return true;
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
            return false;
        }


        /// <summary>
        /// Like the other text overload, but on a match it also appends to resultbuilder the two
        /// characters that start three characters after the match. Example: with ack found at index
        /// v = 0, the builder needs at least 5 characters, and characters 3 and 4 are returned.
        /// </summary>
        public bool SendCommand(ICommunication comm, byte[] cmd, string ack, System.Text.StringBuilder resultbuilder, int sendtime, int waitackms)
        {
            System.Text.StringBuilder builder = null;
            int v = 0;
            int responseTimes = 0;
            int waitstart;

            comm.DiscardInBuffer();
            builder = new System.Text.StringBuilder(1024);
            for (responseTimes = 0; responseTimes < sendtime; responseTimes++)
            {
                if (!comm.IsOpen)
                    return false;
                comm.Write(cmd, 0, cmd.Length);
                waitstart = Environment.TickCount;
                while (Environment.TickCount - waitstart < waitackms)
                {
                    if (comm.BytesToRead > 0)
                    {
                        builder.Append(comm.ReadExisting());
                        v = builder.ToString().IndexOf(ack, StringComparison.OrdinalIgnoreCase);
                        // The length check makes sure characters v+3 and v+4 have arrived; until
                        // then the loop keeps reading.
                        if (v != -1 && (builder.Length - 1) >= (v + 4))
                        {
                            resultbuilder.Append(builder.ToString(v + 3, 2));
                            return true;
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
            return false;
        }

        /// <summary>
        /// Fails with a localized message when no link is configured, rather than passing the call
        /// on to a null Comm.
        /// </summary>
        public void Write(string text)
        {
            if (Comm == null)
                throw (new System.NullReferenceException(ComStrings.Instance().PortNotConfigured));
            Comm.Write(text);
        }
        public void WriteLine(string text)
        {
            // Adds the line ending taken from ComStrings to the text before writing.
            this.Write(text + ComStrings.Instance().Crlf);
        }
        
        #region 实现360协议
        /// <summary>
        /// 构造命令
        /// </summary>
        /// <param name="id">命令代号</param>
        /// <param name="data">数据,只能是16进制数据0~FF</param>
        /// <returns>返回构造好的命令</returns>
        public byte[] ConstructCommand(byte id, byte[] data)
        {
            byte[] buffer;
            if (data.Length != 2)
                throw (new System.ArgumentException(ComStrings.Instance().InvalidData));
            buffer = new byte[3 + data.Length];
            buffer[0] = 0xF0;
            buffer[1] = 0xF0;
            buffer[2] = id;
            for (int i = 0; i < data.Length; i++)
                buffer[3 + i] = data[i];
            return buffer;
        }

        /// <summary>
        /// Reads two bytes, high byte first, as a signed 16-bit value. The reversal makes
        /// BitConverter, which uses host byte order, read them as big-endian on a little-endian
        /// host. Example: 0x05 0xDC gives 1500. Returns false for a negative start or one past the
        /// end, or if the conversion throws.
        /// </summary>
        private bool GetValue(byte[] databuffer, int startPos, ref short dataresult)
        {
            byte[] demotebuffer;
            bool bResult = true;
            if (startPos < 0)
                return false;
            if (startPos > (databuffer.Length - 1))
                return false;
            demotebuffer = new byte[2];
            demotebuffer[0] = databuffer[startPos];
            demotebuffer[1] = databuffer[startPos + 1];
            Array.Reverse(demotebuffer);
            try
            {
                dataresult = BitConverter.ToInt16(demotebuffer, 0);
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Parses decimal text into a short. Any parse or range failure gives 0 and false instead
        /// of an exception, so callers can leave their target value unchanged.
        /// </summary>
        private bool ConvertShortFromString(string datastr, ref short result)
        {
            bool bResult = true;
            try
            {
                result = System.Convert.ToInt16(datastr);
            }
            catch
            {
                result = 0;
                bResult = false;
            }
            return bResult;
        }
        #region 获取电压
        /// <summary>
        /// 获取360的电压
        /// </summary>
        public void Get360Vol()
        {
            byte[] databytearr;
            System.Text.StringBuilder resultbuilder=null;
            short data;
            // Voltage query: id 0x10 with data 00 01. The value comes back as two text characters
            // that follow the Esc acknowledgement.
            databytearr = this.ConstructCommand(0x10, new byte[] { 0x00, 0x01 });
            resultbuilder = new System.Text.StringBuilder();

            // Allows 5 attempts of 2000 ms each, more than the set commands below get.
            if (this.SendCommand(this.Comm, databytearr,ComStrings.Instance().Esc,resultbuilder, 5, 2000))
            {
                data = 0;
                // If the reply text is not a valid number, the cached Voltage keeps its previous
                // value; only a failed exchange sets it to 0.
                if (!this.ConvertShortFromString(resultbuilder.ToString(), ref data))
                    return;
                this.S360Setting.Voltage = data;
            }
            else
            {
                this.S360Setting.Voltage = 0;
            }
        }
        #endregion

        #region 获取360设置信息


        /// <summary>
        /// Receives the binary settings reply. Its 64-byte size is also the amount
        /// SendSea360Command waits for after the A0 A0 header.
        /// </summary>
        byte[] settingBuffer = new byte[64];
        /// <summary>
        /// 从设备获取设置信息
        /// </summary>
        public void GetSetting()
        {
            byte[] databuffer = null; 
            short svalue1 = 0;

            // The voltage is refreshed first, on a separate text exchange, before the settings
            // block is requested.
            this.Get360Vol();
            Array.Clear(this.settingBuffer, 0, this.settingBuffer.Length);
            databuffer = this.ConstructCommand(0x0E, new byte[2]);
            // Id 0x0E with zero data asks for the settings block. If no framed reply arrives, the
            // whole cache is reset, unlike a single bad field, which keeps its old value.
            if (!this.SendSea360Command(this.Comm, databuffer, this.settingBuffer, 5, 1500))
            {
                this.S360Setting.Reset();
                return;
            }
            // A successful SendSea360Command copies from an A0 A0 header, so these checks hold
            // after any successful exchange.
            if (this.settingBuffer[0] != 0xA0)
                return;
            if (this.settingBuffer[1] != 0xA0)
                return;

            // Each field sits at an even offset from 2 to 26 as a big-endian short. The preset -1
            // lies outside every accepted range, so a range-checked field keeps its old value
            // unless a valid reading replaces it.
            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 2, ref svalue1))
            {
                // On/off fields become true only for exactly 1; any other decoded value means off.
                if (svalue1 == 1)
                    this.S360Setting.IsSounding = true;
                else
                    this.S360Setting.IsSounding = false;
            }

            svalue1 = -1;
            // Values outside 1 to 9 are ignored, and Gain keeps its previous cached value.
            if (this.GetValue(this.settingBuffer, 4, ref svalue1) && (svalue1 >= 1) && (svalue1 <= 9))
                this.S360Setting.Gain = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 6, ref svalue1))
            {
                if (svalue1 == 1)
                    this.S360Setting.IsAutoGain = true;
                else
                    this.S360Setting.IsAutoGain = false;
            }

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 8, ref svalue1) && (svalue1 >= 1) && (svalue1 <= 9))
                this.S360Setting.Power = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 10, ref svalue1))
            {
                if (svalue1 == 1)
                    this.S360Setting.IsAutoPower = true;
                else
                    this.S360Setting.IsAutoPower = false;
            }

            svalue1 = -1;
            // The cut-water value is accepted from 0 to 1500.
            if (this.GetValue(this.settingBuffer, 12, ref svalue1) && (svalue1 >= 0) && (svalue1 <= 1500))
                this.S360Setting.CutWater = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 14, ref svalue1) && (svalue1 >= 0) && (svalue1 <= 1))
                this.S360Setting.BackLight = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 16, ref svalue1) && (svalue1 >= 0) && (svalue1 <= 3))
                this.S360Setting.ImpulseWidth = svalue1;

            svalue1 = -1;
            // The sound speed is accepted only between 1300 and 1700; anything else leaves the
            // cached value unchanged.
            if (this.GetValue(this.settingBuffer, 18, ref svalue1) && (svalue1 >= 1300) && (svalue1 <= 1700))
                this.S360Setting.SoundSpeed = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 20, ref svalue1) && (svalue1 >= 1) && (svalue1 <= 9))
                this.S360Setting.Doorsill = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 22, ref svalue1))
            {
                if (svalue1 == 1)
                    this.S360Setting.IsAutoDoorsill = true;
                else
                    this.S360Setting.IsAutoDoorsill = false;
            }

            svalue1 = -1;
            // The baud rate is stored as an index from 0 to 3, not as a rate.
            if (this.GetValue(this.settingBuffer, 24, ref svalue1) && (svalue1 >= 0) && (svalue1 <= 3))
                this.S360Setting.BaudRateID = svalue1;

            svalue1 = -1;
            if (this.GetValue(this.settingBuffer, 26, ref svalue1))
            {
                if (svalue1 == 1)
                    this.S360Setting.IsBTOpen = true;
                else
                    this.S360Setting.IsBTOpen = false;
            }
        }
        
        #endregion

        #region 设置360的背光亮度
        /// <summary>
        /// 设置360的背光亮度
        /// </summary>
        public bool SetBackLight()
        {
            byte[] databytearr = new byte[2];
            byte[] cmdbyte=null;
            // The cached value is converted and reversed so the high byte goes first on a
            // little-endian host, the same order GetValue reads. ConstructCommand throws unless
            // the conversion produces exactly two bytes.
            databytearr = System.BitConverter.GetBytes(this.S360Setting.BackLight);
            Array.Reverse(databytearr);
            cmdbyte = this.ConstructCommand(0x07, databytearr);

            // Each set command gets 3 attempts of 1500 ms and counts as successful when the Esc
            // acknowledgement text is seen.
            if(SendCommand(this.Comm,cmdbyte,ComStrings.Instance().Esc,3,1500))
                return true;
            return false;
        }
        #endregion

        #region 设置360功率
        /// <summary>
        /// 设置360功率
        /// </summary>
        public bool SetPower()
        {
            byte[] databytearr = new byte[2];
            byte[] cmdbyte1=null, cmdbyte2=null;
            databytearr = new byte[2];
            // In auto mode only the mode command (id 0x05, flag byte 1) is sent, and the cached
            // Power level is not sent.
            if (this.S360Setting.IsAutoPower)
            {
                databytearr[0] = 0x01;
                databytearr[1] = 0x00;
                cmdbyte1 = this.ConstructCommand(0x05, databytearr);
                if(this.SendCommand(this.Comm,cmdbyte1,ComStrings.Instance().Esc,3,1500))
                    return true;
                else
                    return false;
            }
            else
            {
                // In manual mode, auto is first switched off with 2000 ms per attempt. The level
                // (id 0x04) is sent only if that succeeds, so a failed mode change never sends a
                // level.
                databytearr[0] = 0x00;
                databytearr[1] = 0x00;
                cmdbyte2 = this.ConstructCommand(0x05, databytearr);
                if(!this.SendCommand(this.Comm,cmdbyte2,ComStrings.Instance().Esc,3,2000))
                    return false;
                databytearr = System.BitConverter.GetBytes(this.S360Setting.Power);
                Array.Reverse(databytearr);
                cmdbyte2 = this.ConstructCommand(0x04, databytearr);
                if(this.SendCommand(this.Comm,cmdbyte2,ComStrings.Instance().Esc,3,1500))
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region 设置360截水深度
        /// <summary>
        /// 设置360截水深度
        /// </summary>
        public bool SetCutWater()
        {
            byte[] databytearr = new byte[2];
            byte[] cmdbyte = null;
            databytearr = System.BitConverter.GetBytes(this.S360Setting.CutWater);
            Array.Reverse(databytearr);
            cmdbyte = this.ConstructCommand(0x06, databytearr);
            if (this.SendCommand(this.Comm,cmdbyte,ComStrings.Instance().Esc,3,1500))
                return true;
            return false;
        }

        #endregion
        #region 设置360门限
        /// <summary>
        /// 设置360门限
        /// </summary>
        public bool SetDoorsill()
        {
            byte[] databytearr = new byte[2];
            byte[] cmdbyte1, cmdbyte2;
            databytearr = new byte[2];
            // Follows the same pattern as SetPower: id 0x0b carries the auto flag and id 0x0a the
            // manual threshold level.
            if (this.S360Setting.IsAutoDoorsill)
            {
                databytearr[0] = 0x01;
                databytearr[1] = 0x00;
                cmdbyte2 = this.ConstructCommand(0x0b, databytearr);
                if (this.SendCommand(this.Comm,cmdbyte2,ComStrings.Instance().Esc,3,1500))
                    return true;
                return false;
            }

            databytearr[0] = 0x00;
            databytearr[1] = 0x00;
            cmdbyte1 = this.ConstructCommand(0x0b, databytearr);
            // The threshold from the cache is sent only after auto mode has been acknowledged as
            // off.
            if (!this.SendCommand(this.Comm,cmdbyte1,ComStrings.Instance().Esc,3,2000))
                return false;
            databytearr = System.BitConverter.GetBytes(this.S360Setting.Doorsill);
            Array.Reverse(databytearr);
            cmdbyte1 = this.ConstructCommand(0x0a, databytearr);
            if (this.SendCommand(this.Comm,cmdbyte1,ComStrings.Instance().Esc,3,1500))
                return true;

            return false;
        }

        #endregion

        #region 设置增益
        /// <summary>
        /// 设置增益
        /// </summary>
        public bool SetGain()
        {
            byte[] databytearr = null, resultbyte1, resultbyte2;
            databytearr = new byte[2];
            // Id 0x03 carries the auto-gain flag. In manual mode auto is switched off first, and
            // the cached Gain is then sent with id 0x02.
            if (this.S360Setting.IsAutoGain)
            {
                databytearr[0] = 0x01;
                databytearr[1] = 0x00;
                resultbyte1 = this.ConstructCommand(0x03, databytearr);
                return this.SendCommand(this.Comm,resultbyte1,ComStrings.Instance().Esc,3,1500);
            }
            else
            {
                databytearr[0] = 0;
                databytearr[1] = 0x00;
                resultbyte2 = this.ConstructCommand(0x03, databytearr);
                if (!this.SendCommand(this.Comm,resultbyte2,ComStrings.Instance().Esc,3,2000))
                    return false;
                databytearr = System.BitConverter.GetBytes(this.S360Setting.Gain);
                Array.Reverse(databytearr);
                resultbyte2 = this.ConstructCommand(0x02, databytearr);
                return this.SendCommand(this.Comm,resultbyte2,ComStrings.Instance().Esc,3,1500);
            }

        }

        #endregion

        #region 设置脉宽
        /// <summary>
        /// 设置脉宽
        /// </summary>
        public bool SetImpulseWidth()
        {
            byte[] databytearr, resultbytearr;
            databytearr = new byte[2];
            // The pulse-width value from the cache is sent with id 0x08, high byte first on a
            // little-endian host.
            databytearr = System.BitConverter.GetBytes(this.S360Setting.ImpulseWidth);
            Array.Reverse(databytearr);
            resultbytearr = this.ConstructCommand(0x08, databytearr);
            return SendCommand(this.Comm,resultbytearr,ComStrings.Instance().Esc,3,1500);
        }

        #endregion

        #region 设置声速
        /// <summary>
        /// 设置声速
        /// </summary>
        public bool SetSoundSpeed()
        {
            byte[] databytearr = new byte[2];
            byte[] cmdbyte = null;
            // The sound speed from the cache is sent with id 0x09. Its range is not checked here,
            // although GetSetting only accepts 1300 to 1700.
            databytearr = System.BitConverter.GetBytes(this.S360Setting.SoundSpeed);
            Array.Reverse(databytearr);
            cmdbyte = this.ConstructCommand(0x09, databytearr);
            if (this.SendCommand(this.Comm,cmdbyte,ComStrings.Instance().Esc,3,1500))
                return true;
            return false;
        }

        #endregion

        #region 设置发声
        /// <summary>
        /// 设置发声
        /// </summary>
        public bool SetSounding()
        {
            byte[] databytearr = null, cmdbyte=null;
            // The flag goes in the first data byte: 01 00 turns it on and 00 00 turns it off.
            if (this.S360Setting.IsSounding)
                databytearr = new byte[2] { 0x01, 0x00 };
            else
                databytearr = new byte[2] { 0x00, 0x00 };
            cmdbyte = this.ConstructCommand(0x01, databytearr);
            if (this.SendCommand(this.Comm,cmdbyte,ComStrings.Instance().Esc,3,1500))
                return true;
            return false;

        }

        #endregion

        #region 设置电压开关
        /// <summary>
        /// 设置电压开关
        /// </summary>
        /// <returns></returns>
        public bool SetVoltage(bool issend)
        {
            byte[] databytearr, cmdbyte;
            // Unlike the other setters, the on/off state comes from the argument, not from the
            // cache; it is sent with id 0x0F.
            if (!issend)
                databytearr = new byte[2] { 0x00, 0x00 };
            else
                databytearr = new byte[2] { 0x01, 0x00 };

            cmdbyte = this.ConstructCommand(0x0F, databytearr);
            if(this.SendCommand(this.Comm,cmdbyte,ComStrings.Instance().Esc,3,1500))
                return true;
            return false;
        }
        #endregion

        #region ISeaSetting 成员

        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        public bool SetDefaultSetting()
        {
            
            return true;
        }

        /// <summary>
        /// Clears only the cached settings; no command is sent to the device.
        /// </summary>
        public void Reset()
        {
            this.S360Setting.Reset();
        }

        #endregion
        #endregion
    }
}
