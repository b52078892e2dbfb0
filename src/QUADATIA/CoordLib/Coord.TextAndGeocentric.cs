/*
 * Converts geodetic latitude, longitude and height in radians into local plane coordinates and a
 * height. A datum parameter record selects the projection, datum conversion, plane fit and height
 * fit to apply. BLHtoxyh chains the shared routines: BtoX turns geodetic into geocentric values,
 * XtoX applies a datum model, XtoB turns them back, and a projection call produces x and y. XtoB
 * uses the quadrant arctangent helpers. The string helpers parse and format angles in several
 * degree/minute/second layouts and pad text by its byte width. Several class-level statics steer
 * the results: e2formula, helmertformula, processingmode, IsEncrypted and IsMsgBoxShowed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace QUADATIA.CoordLib
{
    public partial class Coord
    {
        /// <summary>
        /// 传统坐标转换与投影的函数
        /// </summary>
        public static void BLHtoxyh(QUADATIADatumPar datumPar, QUADATIATempPar tempPar, double B, double L, double H, ref double x, ref double y, ref double h, ref double Hellip)
        {
            // HaveFixgrid becomes true only when the B/L correction-grid path has already produced
            // x and y. In that case the whole datum-conversion block is skipped, and only the
            // second plane grid and the height grid sections run afterwards.
            bool HaveFixgrid = false;  

            #region 参数文件有效性的判断

            // Copies the record's encryption mode into the class-level IsEncrypted, so code that
            // reads that static sees the mode of the record now being processed.
            IsEncrypted = datumPar.IsEncrypted;

            //加密模式下需要判断文件是否过期
            if (IsEncrypted == 1)
            {
                if (datumPar.IsLimitDevice)
                {
                    // LimitedDeviceID is a comma-separated list. Each entry is compared to
                    // ReceiverID as an exact string, with no trimming, so an entry with
                    // surrounding spaces does not match.
                    string[] ids = datumPar.LimitedDeviceID.Split(new char[] { ',' });
                    bool findit = false;
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (ids[i] == ReceiverID)
                        {
                            findit = true;
                            break;
                        }
                    }
                    if (!findit)
                    {
                        // When the receiver is not listed, x, y and h are set to -9999 and the
                        // method returns at once. Hellip keeps whatever value the caller passed
                        // in.
                        x = -9999;
                        y = -9999;
                        h = -9999;
                        return;
                    }
                }
                // Only calendar days are compared, and the current day comes from the Now_Year,
                // Now_Month and Now_Day fields rather than the clock. Because the test is strictly
                // "earlier than", a record whose expiry day equals today is still accepted.
                DateTime dtExpir = new DateTime(datumPar.expirDateYear, datumPar.expirDateMonth, datumPar.expirDateDay);
                DateTime dtNow = new DateTime(Now_Year, Now_Month, Now_Day);
                if (dtExpir < dtNow)
                {
                    // IsMsgBoxShowed limits the warning dialog to one showing while the flag stays
                    // set. Later calls with an expired record still return -9999, but silently.
                    if (!IsMsgBoxShowed)
                    {
                        MessageBox.Show("参数文件已过期!");
                        IsMsgBoxShowed = true;
                    }
                    x = -9999;
                    y = -9999;
                    h = -9999;
                    return;
                }
            }
            #endregion

            #region 变量初始化
            double xt = 0;
            double yt = 0;
            double zt = 0;
            // zgd keeps the caller's original height, because H is later passed by reference and
            // overwritten by Btox and XtoB. The height corrections at the end start again from
            // zgd.
            double zgd = H;
            double xgd = 0;
            h = H;
            double xp = 0;
            double yp = 0;

            double Bf = 0;
            // B1 and L1 keep the input latitude and longitude, because B and L may be overwritten
            // by XtoB or by the polynomial regression. The grid lookups always use these original
            // values.
            double B1 = B;
            double L1 = L;
            double Hell = H;
            double dL = 0;
            Hellip = Hell;
            #endregion

            #region 格网改正值
            // This B/L grid path runs only when both enable flags are nonzero and both grid file
            // names are non-empty. It produces x and y directly on the local ellipsoid.
            if ((datumPar.IsEnableBGrid != 0) && (datumPar.IsEnableLGrid != 0) && (datumPar.BGridFile != "") && (datumPar.LGridFile != ""))
            {
                string apppath = GetAppPath();
                // Model 4 is the same model number that the height-grid section assigns to files
                // ending in GRD.
                datumPar.pBFixGrid.Model = 4;
                // The GeoPath folder under the application path is searched before the data
                // folder. If the file is in neither, FilePath keeps its previous value.
                if (File.Exists(apppath + "\\GeoPath\\" + datumPar.BGridFile))
                {
                    datumPar.pBFixGrid.FilePath = apppath + "\\GeoPath\\" + datumPar.BGridFile;
                }
                else if (File.Exists(apppath + "\\data\\" + datumPar.BGridFile))
                {
                    datumPar.pBFixGrid.FilePath = apppath + "\\data\\" + datumPar.BGridFile;
                }
                double dBB = Grid.GridFixHeight(datumPar.pBFixGrid, B1, L1);
                // The grid value is scaled by 1/10000, then divided by 3600 and 180 and multiplied
                // by π. For example, 36000000 becomes 3600, then 1 degree, then π/180 radians.
                dBB = dBB / 10000 / 3600 / 180 * System.Math.PI;
                // Bf is the input latitude minus the grid shift. It is used only in the projection
                // at the end of this block.
                Bf = B1 - dBB;

                datumPar.pLFixGrid.Model = 4;
                if (File.Exists(apppath + "\\GeoPath\\" + datumPar.LGridFile))
                {
                    datumPar.pLFixGrid.FilePath = apppath + "\\GeoPath\\" + datumPar.LGridFile;
                }
                else if (File.Exists(apppath + "\\data\\" + datumPar.LGridFile))
                {
                    datumPar.pLFixGrid.FilePath = apppath + "\\data\\" + datumPar.LGridFile;
                }
                // The longitude shift uses the same lookup point (B1, L1) and the same unit
                // conversion as the latitude shift above.
                double dLL = Grid.GridFixHeight(datumPar.pLFixGrid, B1, L1);
                dLL = dLL / 10000 / 3600 / 180 * System.Math.PI;
                dL = L1 - dLL;

                // The corrected Bf and dL are projected on the local ellipsoid straight into x and
                // y. H is passed by reference here, so its value may change before later code uses
                // it.
                Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs, Bf, dL, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                HaveFixgrid = true;
            }
            #endregion
            // Every path that gets past the validity checks computes xp and yp: the projection of
            // the raw input on the source ellipsoid. The height fit in processingmode 0 evaluates
            // at these coordinates, not at the final x and y.
            Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B1, L1, ref h, ref xp, ref yp, datumPar.PPs.North, datumPar.PPs.Eath);
            if (!HaveFixgrid)
            {
                // ConvertModel 3 skips all of this and goes to the branch near the end, which
                // applies XtoX to the projected plane values instead.
                if (datumPar.ConvertModel != 3) //BLH坐标不参与转换时不使用下列经纬度法转换
                {
                    // htt, xtt and ytt hold a second source-ellipsoid projection of the input.
                    // Only the four-parameter plane fit reads xtt and ytt, and only when there is
                    // no datum model and processingmode is not 1.
                    double htt = zgd;
                    double xtt = 0;
                    double ytt = 0;
                    //平面坐标的计算
                    Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs,
                        B1, L1, ref htt, ref xtt, ref ytt, datumPar.PPs.North, datumPar.PPs.Eath);
                    if ((datumPar.ConvertModel == 1) || (datumPar.ConvertModel == 2))
                    {
                        // For models 1 and 2, the geodetic input becomes geocentric XYZ on the
                        // source ellipsoid, is shifted by the seven parameters, and is converted
                        // back to B, L, H on the local ellipsoid before projection.
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, B1, L1, H, ref xt, ref yt, ref zt);
                        XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref xt, ref yt, ref zt);

                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, xt, yt, zt, ref B, ref L, ref H);

                        h = H;
                        Hellip = H;
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs,
                            B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);

                        // A UserType of 3 or more forces the output height to zero. The height
                        // fits below still subtract from this value.
                        if (datumPar.UserType >= 3)//移动GIS系统
                        {
                            h = 0;
                        }
                    }
                    else if (datumPar.ConvertModel == 4)
                    {
                        // The polynomial regression rewrites B, L and H in place. The results are
                        // then projected on the local ellipsoid like the geocentric path.
                        Malaysian.CalPolyRegForward(ref B, ref L, ref H, datumPar.PolyRegression);
                        h = H;
                        Hellip = H;
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs,
                           B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)//移动GIS系统
                        {
                            h = 0;
                        }
                    }
                    else if (processingmode == 1)
                    {
                        // With processingmode 1 and no datum model, a seven-parameter record is
                        // built with every component zero. When the record is encrypted, Encrypt
                        // is called on it first. The point then follows the same geocentric route
                        // as models 1 and 2, from the source ellipsoid to the local one.
                        QUADATIASevenPar sPar = new QUADATIASevenPar();
                        sPar.DX = 0;
                        sPar.DY = 0;
                        sPar.DZ = 0;
                        sPar.WX = 0;
                        sPar.WZ = 0;
                        sPar.WY = 0;
                        sPar.K = 0;
                        if (datumPar.IsEncrypted == 1)
                            sPar.Encrypt(datumPar.EncryptionPWD);
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, B1, L1, H, ref xt, ref yt, ref zt);
                        XtoX(ConvertEnum.Bursa, sPar, ref xt, ref yt, ref zt);

                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                        xt, yt, zt, ref B, ref L, ref H);

                        h = H;
                        Hellip = H;
                        // Unlike the other branches, this one passes h by reference to the
                        // projection instead of H.
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                            datumPar.PPs, B, L, ref h, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)//移动GIS系统
                        {
                            h = 0;
                        }
                    }
                    else
                    {
                        // Fallback when no datum model applies. B and L still hold the input
                        // values here, so this is a plain projection on the source ellipsoid.
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs,
                            B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        h = H;

                        Hellip = H;
                    }
                    #region 平面改正
                    // PaneModel values 1 to 5 each choose a plane correction. Any other nonzero
                    // value leaves x and y unchanged.
                    if ((datumPar.PaneModel) != 0)
                    {
                        if ((datumPar.PaneModel) == 1)
                        {
                            // With processingmode 1 or a datum model, the four-parameter fit is
                            // applied to the datum-shifted projection, as xyhtoBLH undoes it.
                            // Otherwise it is applied to the source projection (xtt, ytt), which
                            // replaces x and y.
                            if (processingmode == 1 || datumPar.ConvertModel != 0)
                            {
                                xtox(datumPar.FPs, ref x, ref y);
                            }
                            else
                            {
                                xtox(datumPar.FPs, ref xtt, ref ytt);
                                x = xtt;
                                y = ytt;
                            }
                        }
                        else if ((datumPar.PaneModel) == 5)// 多项式直接拟合
                        {
                            // Model 5 applies the polynomial fit directly to the projected x and
                            // y.
                            Malaysian.CalPolyFitForward(ref x, ref y, datumPar.PolyFit);
                        }
                        else if ((datumPar.PaneModel) == 2)
                        {
                            TGO_xtox(datumPar.TFPs, ref x, ref y);
                        }
                        else if ((datumPar.PaneModel) == 4)
                        {
                            Free_xtox(datumPar.FFPs, ref x, ref y);
                        }
                        else if ((datumPar.PaneModel) == 3)//格网模型
                        {
                            // The grid model is skipped when there is no grid name or when the
                            // file at pXYGrid.FilePath is missing. This section never sets
                            // FilePath; it must already be filled in.
                            if (datumPar.XYGridFile != null)
                            {
                                if (File.Exists(datumPar.pXYGrid.FilePath))
                                {
                                    double dx = 0;
                                    double dy = 0;
                                    // GridFixXY takes dy before dx in its argument list. A status
                                    // of -1 means no correction was found, and x and y are left
                                    // unchanged.
                                    double status = Grid.GridFixXY(datumPar.pXYGrid, x, y, ref dy, ref dx);
                                    if (status != -1)
                                    {
                                        x = x + dx;
                                        y = y + dy;
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region 高程改正
                    if ((datumPar.HeightModel == 1) && (datumPar.HFixModel != 0))
                    {
                        // In processingmode 0, the datum-converted height is discarded: h restarts
                        // from the input height zgd, and the fit is evaluated at the source
                        // projection (xp, yp). Otherwise the fit is subtracted from the current h
                        // at the final x and y.
                        if (processingmode == 0)
                        {
                            h = zgd;
                            h = h - HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, xp, yp);
                        }
                        else
                        {
                            h = h - HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x, y);
                        }
                    }
                    else if (datumPar.HeightModel == 2)
                    {
                        // The TGO height fit is evaluated at the plane coordinates after the plane
                        // corrections above.
                        h = h - TGOHFixCalus(datumPar.THPs, x, y);
                    }
                    else if (datumPar.HeightModel == 4)
                    {
                        // This fit takes B and L. By this point they may already hold the
                        // datum-converted latitude and longitude rather than the input.
                        h = h - FreeHFixCalus(datumPar.FHPs, B, L);
                    }
                    #endregion
                }
                else
                {
                    // For ConvertModel 3, the source-ellipsoid projection is made first. The plane
                    // x, y and height h are then passed through XtoX as a three-component vector,
                    // with the model value 3 cast to ConvertEnum.
                    Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                    h = H;
                    XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref x, ref y, ref h);
                }
            }
            #region 二次改正

            // The second plane grid runs on every path that reaches this point, including the B/L
            // grid path. It is applied on top of any earlier plane correction.
            if (datumPar.IsEnable2ndXYGrid != 0)//二次格网改正
            {
                if (datumPar.XYGridFile2 != "")
                {
                    if (File.Exists(datumPar.pXYGrid2.FilePath))
                    {
                        double dx = 0;
                        double dy = 0;
                        double status = Grid.GridFixXY(datumPar.pXYGrid2, x, y, ref dy, ref dx);
                        if (status != -1)
                        {
                            x = x + dx;
                            y = y + dy;
                        }
                    }
                }
            }
            #endregion

            #region 高程格网改正
            // The height grid applies only when UserType is 1 or less. It replaces h completely
            // with zgd minus the grid value, discarding every earlier height result.
            if ((datumPar.HeightModel == 3) && (datumPar.UserType <= 1))//VRS 商业GIS系统不能应用
            {
                if ((datumPar.HGridFile != "") && (datumPar.HGridFile.Length > 3))//VRS 商业GIS系统不能应用
                {
                    string apppath = GetAppPath();
                    // The last three characters of the file name, in upper case, choose the grid
                    // model. For example, "geoid.ggf" gives "GGF" and model 2. Any other ending
                    // leaves the grid's Model unchanged.
                    string h_GridType = datumPar.HGridFile.Substring(datumPar.HGridFile.Length - 3, 3).ToUpper();
                    switch (h_GridType)
                    {
                        case "ZGF":
                            datumPar.pHFixGrid.Model = 1;
                            break;
                        case "GGF":
                            datumPar.pHFixGrid.Model = 2;
                            break;
                        case "BIN":
                            datumPar.pHFixGrid.Model = 3;
                            break;
                        case "GRD":
                            datumPar.pHFixGrid.Model = 4;
                            break;
                    }
                    if (File.Exists(apppath + "\\GeoPath\\" + datumPar.HGridFile))
                    {
                        datumPar.pHFixGrid.FilePath = apppath + "\\GeoPath\\" + datumPar.HGridFile;
                    }
                    else if (File.Exists(apppath + "\\data\\" + datumPar.HGridFile))
                    {
                        datumPar.pHFixGrid.FilePath = apppath + "\\data\\" + datumPar.HGridFile;
                    }
                    // The lookup uses the input B1 and L1 regardless of any datum conversion. The
                    // search for the file follows the same GeoPath-then-data order as above.
                    xgd = Grid.GridFixHeight(datumPar.pHFixGrid, B1, L1);
                    h = zgd - xgd;
                }
            }
            #endregion
        }
        #region  用于城建坐标的计算

        //========自行编写格式化函数========
        private static string MakeSpaces(int count)
        {
            // Returns a string of count spaces. A count of zero or less gives an empty string.
            string spaces = string.Empty;
            if (0 < count)
            {
                for (int i = 0; i < count; i++) { spaces += " "; }
            }
            return spaces;
        }
        //========真正实现的情况是中间对齐========
        public static string myPadCenter(string strTemp, int len)
        {
            // Widths are counted in bytes of Encoding.Default, so a character that encodes to
            // several bytes uses several columns. A len smaller than the text is raised to the
            // text's width, so text is never cut. For example, "AB" with len 7 gets 2 spaces on
            // the left and 3 on the right, the odd space going right.
            byte[] textBytes = System.Text.Encoding.Default.GetBytes(strTemp);
            len = Math.Max(len, textBytes.Length);
            int leftCount = (len - textBytes.Length) / 2;
            int rightCount = len - textBytes.Length - leftCount;
            byte[] leftBytes = System.Text.Encoding.Default.GetBytes(MakeSpaces(leftCount));
            // Encoding the spaces and decoding them back gives leftCount spaces again; the pad is
            // made only of spaces.
            string leftPad = System.Text.Encoding.Default.GetString(leftBytes, 0, leftCount);
            byte[] rightBytes = System.Text.Encoding.Default.GetBytes(MakeSpaces(rightCount));
            string rightPad = System.Text.Encoding.Default.GetString(rightBytes, 0, rightCount);
            string result = leftPad + strTemp + rightPad;
            return result;
        }
        //========左边对齐========
        public static string myPadLeft(string strTemp, int len)
        {
            // Left alignment: the spaces are appended after the text. For example, "AB" with len 5
            // gives "AB" followed by 3 spaces.
            byte[] textBytes = System.Text.Encoding.Default.GetBytes(strTemp);
            len = Math.Max(len, textBytes.Length);
            int padCount = len - textBytes.Length;
            byte[] padBytes = System.Text.Encoding.Default.GetBytes(MakeSpaces(padCount));
            string pad = System.Text.Encoding.Default.GetString(padBytes, 0, padCount);
            string result = strTemp + pad;
            return result;
        }
        //========右边对齐========
        public static string myPadRight(string strTemp, int len)
        {
            // Right alignment: the spaces go before the text, with the same byte-width counting as
            // the other pad helpers.
            byte[] textBytes = System.Text.Encoding.Default.GetBytes(strTemp);
            len = Math.Max(len, textBytes.Length);
            int padCount = len - textBytes.Length;
            byte[] padBytes = System.Text.Encoding.Default.GetBytes(MakeSpaces(padCount));
            string pad = System.Text.Encoding.Default.GetString(padBytes, 0, padCount);
            string result = pad + strTemp;
            return result;
        }
        /// <summary>
        /// Returns 0 for an empty string and for any text Double.Parse rejects. A null argument
        /// makes Double.Parse throw, which is also caught and gives 0. Double.Parse reads the text
        /// using the current culture's number format. Callers cannot tell a real zero from a failed
        /// parse.
        /// </summary>
        public static double MyDoubleParser(string str)
        {
            double dResult;
            try
            {
                if (str == "")
                {
                    dResult = 0;
                    return dResult;
                }
                dResult = Double.Parse(str);
            }
            catch
            {
                dResult = 0;
            }
            return dResult;
        }
        /// <summary>
        /// Parses an angle string in the layout selected by DMStype and returns radians; XY值 is the
        /// only layout that returns the number itself. Any parse failure inside the switch gives 0.
        /// </summary>
        public static double DMSParser(int DMStype, string strDMS)
        {
            double result;
            double fen, miao;
            string[] strs;
            int flag = 1;
            // These Substring calls run outside the try, so an empty strDMS throws an exception
            // instead of returning 0.
            string slastChar = strDMS.Substring(strDMS.Length - 1);

            // The sign is flipped once for a leading "-" and once more for a trailing S or W. For
            // example, "-30S" ends with flag +1.
            if (strDMS.Substring(0, 1) == "-")
            {
                flag = -flag;
            }
            if (slastChar == "S" || slastChar == "s"
                || slastChar == "W" || slastChar == "w")
            {
                flag = -flag;
            }
            if (slastChar == "S" || slastChar == "N" || slastChar == "W" || slastChar == "E"
                || slastChar == "s" || slastChar == "n" || slastChar == "w" || slastChar == "e")
            {
                // The hemisphere letter is removed before parsing, and so is a leading sign, so
                // the parsers below only ever see unsigned values.
                strDMS = strDMS.Substring(0, strDMS.Length - 1);
            }
            if (strDMS.Substring(0, 1) == "-" || strDMS.Substring(0, 1) == "+")
            {
                strDMS = strDMS.Substring(1, strDMS.Length - 1);
            }
            try
            {
                char[] ccs = new char[3];
                switch (DMStype)
                {

                    case (int)(CoordConfig.DMSTypeEnum.Radian):  //弧度
                        // The value is read as decimal degrees, then converted to radians.
                        double rad = double.Parse(strDMS);
                        result = flag * rad / 180 * Math.PI;
                        break;
                    case (int)(CoordConfig.DMSTypeEnum.DDD_MM_SS):  //度分秒 DDD：MM：SS
                        ccs[0] = '：'; ccs[1] = ':';
                        // Both the full-width and the ASCII colon act as separators. For example,
                        // "120:30:36" gives 120 + 30/60 + 36/3600 = 120.51 degrees.
                        strs = strDMS.Split(ccs);
                        rad = double.Parse(strs[0]);
                        fen = double.Parse(strs[1]);
                        miao = double.Parse(strs[2]);
                        rad = rad + fen / 60 + miao / 3600;
                        result = flag * rad / 180 * Math.PI;
                        break;
                    case (int)(CoordConfig.DMSTypeEnum.DDD_MM):     //度分格式
                        ccs[0] = '：'; ccs[1] = ':';
                        strs = strDMS.Split(ccs);
                        rad = double.Parse(strs[0]);
                        fen = double.Parse(strs[1]);
                        // For example, "120:30" gives 120 + 30/60 = 120.5 degrees.
                        rad += fen / 60;
                        result = flag * rad / 180 * Math.PI;
                        break;
                    case (int)(CoordConfig.DMSTypeEnum.DDD_MMMM):   //度分密
                        // The layout is D.MMSSss. For example, "120.3036" gives te 120, fen 30
                        // (from 12030.36 - 12000, truncated) and miao 0.36 × 100 = 36, which is
                        // 120.51 degrees. decimal is used so the digit extraction avoids binary
                        // rounding.
                        int te = (int)decimal.Parse(strDMS);
                        fen = (int)(decimal.Parse(strDMS) * 100 - te * 100);
                        miao = (double)(decimal.Parse(strDMS) * 100 - (int)(decimal.Parse(strDMS) * 100));
                        miao = miao * 100;
                        rad = te + fen / 60 + miao / 3600;
                        result = flag * rad / 180 * Math.PI;
                        break;
                    case (int)(CoordConfig.DMSTypeEnum.DDD_MM_SS_SS):
                        // The layout is DDDMM.mmm: the last two digits before the dot are whole
                        // minutes, and the digits after it are their fraction. For example,
                        // "12030.5" gives 120 + 30.5/60 degrees. Input without a dot fails at
                        // strs[1] and returns 0.
                        strs = strDMS.Split(new char[] { '.' });
                        string mm = strs[1];
                        string ss = strs[0].Substring(strs[0].Length - 2, 2);
                        string ddd = strs[0].Substring(0, strs[0].Length - 2);
                        string b2 = ss + "." + mm;
                        rad = double.Parse(ddd) + double.Parse(b2) / 60;
                        result = flag * rad / 180 * Math.PI;
                        break;

                    case (int)(CoordConfig.DMSTypeEnum.DD特MM分SS秒):
                        ccs[0] = '°'; ccs[1] = '°';
                        // The string is split in three steps: on the degree sign, then on an
                        // apostrophe or prime, then on a quote or double prime. For example,
                        // "120°30′36″" gives 120, 30 and 36.
                        strs = strDMS.Split(ccs);
                        rad = double.Parse(strs[0]);
                        ccs[0] = '\''; ccs[1] = '′'; ccs[2] = '′';
                        strs = strs[1].Split(ccs);
                        fen = double.Parse(strs[0]);
                        ccs[0] = '"'; ccs[1] = '″'; ccs[2] = '″';
                        strs = strs[1].Split(ccs);
                        miao = double.Parse(strs[0]);
                        rad = rad + fen / 60 + miao / 3600;
                        result = flag * rad / 180 * Math.PI;
                        break;
                    //XY用的
                    case (int)(CoordConfig.DMSTypeEnum.XY值):
                        // This is a plain signed number, for example a planar coordinate; no angle
                        // conversion is applied.
                        result = flag * double.Parse(strDMS);
                        break;
                    default:
                        result = 0;
                        break;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        /// <summary>
        /// Formats radians in the layout selected by DMStype. With IsbuildExtention the sign
        /// becomes an N/S or E/W suffix, chosen by IsLat; without it, a "-" prefix marks negative
        /// values. The angle layouts all format the absolute value.
        /// </summary>
        public static string Radian2DMS(int DMStype, double Radian, bool IsbuildExtention, bool IsLat)
        {
            string slastChar = "";
            string flag = "";
            if (IsbuildExtention)
            {
                if (IsLat)
                {
                    if (Radian < 0)
                    {
                        slastChar = "S";
                    }
                    else
                    {
                        slastChar = "N";
                    }
                }
                else
                {
                    if (Radian < 0)
                    {
                        slastChar = "W";
                    }
                    else
                    {
                        slastChar = "E";
                    }
                }
            }
            else
            {
                if (Radian < 0)
                {
                    flag = "-";
                }
            }

            string result;

            switch (DMStype)
            {
                case (int)(CoordConfig.DMSTypeEnum.Radian):  //弧度
                    Radian = Math.Abs(Radian);
                    double rad = Radian * 180 / Math.PI;
                    // This is the inverse of DMSParser's Radian case: it outputs decimal degrees,
                    // not radians.
                    result = flag + rad.ToString() + slastChar;
                    break;
                case (int)(CoordConfig.DMSTypeEnum.DDD_MM_SS):  //度分秒  DDD:MM:SS
                    if (Radian < 0)
                    {
                        Radian = -Radian;
                    }
                    rad = Radian * 180 / Math.PI;
                    int temd = (int)rad;
                    int temf = (int)((rad - temd) * 60);
                    int tems = (int)(((rad - temd) * 60 - temf) * 60);
                    // Seconds are kept to five decimals, rounded by adding 0.5. When rounding
                    // reaches 100000, it carries into seconds, then minutes, then degrees, so a
                    // value such as 59.999996 seconds prints as 00.00000 with the next minute. For
                    // example, 30.5 degrees gives "030:30:00.00000" plus the suffix.
                    int temss = (int)((((rad - temd) * 60 - temf) * 60 - tems) * System.Math.Pow(10, 5) + 0.5);
                    if (temss > System.Math.Pow(10, 5) - 1)
                    {
                        temss = 0;
                        tems++;
                        if (tems >= 60)
                        {
                            tems -= 60;
                            temf++;
                        }
                        if (temf >= 60)
                        {
                            temf -= 60;
                            temd++;
                        }
                    }
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("{0}{1:d3}:{2:d2}:{3:d2}.{4:d5}{5}", flag, temd, temf, tems, temss, slastChar));
                    result = sb.ToString();
                    break;
                case (int)(CoordConfig.DMSTypeEnum.DDD_MM):  //度分格式
                    if (Radian < 0)
                    {
                        Radian = -Radian;
                    }
                    rad = Radian * 180 / Math.PI;
                    temd = (int)rad;
                    double ftem = (rad - temd) * 60;
                    int temif = (int)ftem;
                    // The minute fraction is truncated to eight digits, with no rounding and no
                    // carry. The degrees are padded to three digits.
                    int tempftem = (int)((ftem - temif) * 100000000);
                    sb = new StringBuilder();
                    sb.Append(string.Format("{0}{1:d3}:{2:d2}.{3:d8}{4}", flag, temd, temif, tempftem, slastChar));
                    result = sb.ToString();
                    break;
                case (int)(CoordConfig.DMSTypeEnum.DDD_MMMM): //度分秒的度数为两位
                    if (Radian < 0)
                    {
                        Radian = -Radian;
                    }
                    rad = Radian * 180 / Math.PI;
                    temd = (int)rad;
                    temf = (int)((rad - temd) * 60);
                    tems = (int)(((rad - temd) * 60 - temf) * 60);
                    // Produces the D.MMSSss layout that DMSParser's DDD_MMMM case reads: two-digit
                    // degrees, two-digit minutes, two-digit seconds, then six fraction digits. A
                    // rounded fraction of 999999 or more rolls over into the next second.
                    temss = (int)((((rad - temd) * 60 - temf) * 60 - tems) * System.Math.Pow(10, 6) + 0.5);
                    if (temss >= System.Math.Pow(10, 6) - 1)
                    {
                        temss = 0;
                        tems++;
                        if (tems >= 60)
                        {
                            tems -= 60;
                            temf++;
                        }
                        if (temf >= 60)
                        {
                            temf -= 60;
                            temd++;
                        }
                    }
                    sb = new StringBuilder();
                    sb.Append(string.Format("{0}{1:d2}.{2:d2}{3:d2}{4:d6}{5}", flag, temd, temf, tems, temss, slastChar));
                    result = sb.ToString();
                    break;
                case (int)(CoordConfig.DMSTypeEnum.DD特MM分SS秒):
                    if (Radian < 0)
                    {
                        Radian = -Radian;
                    }
                    rad = Radian * 180 / Math.PI;
                    temd = (int)rad;
                    temf = (int)((rad - temd) * 60);
                    tems = (int)(((rad - temd) * 60 - temf) * 60);
                    // Same rounding and carry as the layout above, printed with degree, prime and
                    // double-prime marks and three-digit degrees.
                    temss = (int)((((rad - temd) * 60 - temf) * 60 - tems) * System.Math.Pow(10, 6) + 0.5);
                    if (temss >= System.Math.Pow(10, 6) - 1)
                    {
                        temss = 0;
                        tems++;
                        if (tems >= 60)
                        {
                            tems -= 60;
                            temf++;
                        }
                        if (temf >= 60)
                        {
                            temf -= 60;
                            temd++;
                        }
                    }
                    sb = new StringBuilder();
                    sb.Append(string.Format("{0}{1:d3}°{2:d2}′{3:d2}.{4:d6}″{5}", flag, temd, temf, tems, temss, slastChar));
                    result = sb.ToString();
                    break;
                case (int)(CoordConfig.DMSTypeEnum.XY值):
                    // The raw value is printed as is. Its own sign is kept, and no prefix or
                    // hemisphere suffix is added.
                    result = Radian.ToString();
                    break;
                default:
                    result = "";
                    break;
            }

            return result;
        }
        /// <summary>
        /// 获取弧度
        /// </summary>
        public static double GetRadian(int nMode, string str, bool bLat)
        {

            // Delegates to DMSParser with the same mode and string.
            double dm = Coord.DMSParser(nMode, str);
            return dm;
        }
        /// <summary>
        /// Always formats with a hemisphere suffix; bLat chooses N/S rather than E/W.
        /// </summary>
        public static string RadianStrOut(int nMode, double hu, bool bLat)
        {

            string strValue = Coord.Radian2DMS(nMode, hu, true, bLat);
            return strValue;
        }
        #endregion

        #region 三参数坐标转换

        /// <summary>
        /// Converts geodetic B, L in radians and height H into geocentric X, Y, Z. Here f is the
        /// inverse flattening, so e2 = 2/f - 1/f².
        /// </summary>
        public static void BtoX(double a, double f, double B, double L, double H, ref double m_X, ref double m_Y, ref double m_Z)
        {
            double N;
            double e2 = 1 - Math.Pow(1 - 1 / f, 2);//第一椭圆偏心率平方
            // When e2formula is 1, fixed e2 constants replace the computed value for three exact
            // (a, f) pairs. Any other pair gets e2 recomputed from the semi-minor axis, which
            // equals the value computed above.
            if (e2formula == 1)
            {
                if (a == 6378137 && f == 298.2572236)//cgcs200系统椭球参数
                {
                    e2 = 0.0066943799013;
                }
                else if (a == 6378245 && f == 298.3)//北京54椭球参数
                {
                    e2 = 0.006693421622966;
                }
                else if (a == 6378140 && f == 298.257)//西安80椭球参数
                {
                    e2 = 0.006693421622965862;
                }
                else
                {
                    double yfx = a * ((f - 1) / f);
                    e2 = (a * a - yfx * yfx)
                   / (a * a);
                }
            }

            // N is the radius of curvature in the prime vertical at latitude B. The Z term uses
            // N(1 - e2) because the ellipsoid is flattened along the polar axis.
            N = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B), 2));
            m_X = (N + H) * Math.Cos(B) * Math.Cos(L);
            m_Y = (N + H) * Math.Cos(B) * Math.Sin(L);
            m_Z = (N * (1 - e2) + H) * Math.Sin(B);
        }
        /// <summary>
        /// 迭代运算
        /// </summary>
        public static void XtoB(double A, double f, double X, double Y, double Z, ref double B, ref double L, ref double H)
        {

            // Inverts BtoX: from geocentric X, Y, Z it finds longitude, then iterates latitude,
            // then height. Here f is again the inverse flattening, and B1 is the semi-minor axis.
            double B1 = A - A / f;//短轴
            double e2 = (A * A - B1 * B1) / (A * A); //第一椭圆偏心率平方
            if (e2formula == 1)
            {
                if (A == 6378137 && f == 298.2572236)//cgcs200系统椭球参数
                {
                    e2 = 0.0066943799013;
                }
                else if (A == 6378245 && f == 298.3)//北京54椭球参数
                {
                    e2 = 0.006693421622966;
                }
                else if (A == 6378140 && f == 298.257)//西安80椭球参数
                {
                    e2 = 0.006693421622965862;
                }
                else
                {
                    double b1 = A * ((f - 1) / f);
                    e2 = (A * A - b1 * b1)
                        / (A * A);
                }
            }


            // Longitude falls in (-π, π], taken from Atn180to180 with the Y and X components.
            L = Atn180to180(Y, X);

            B = 0;
            double B0;
            double W;
            do
            {
                B0 = B;
                W = A * Math.Pow(1 - e2 * Math.Pow(Math.Sin(B), 2), -0.5);
                // Starts at latitude 0 and repeats tan B = (Z + N·e2·sin B) / p, where p is the
                // distance from the polar axis. It stops once two successive estimates differ by
                // no more than 1e-14 radians. Since p is never negative, Atn90to90 keeps B within
                // ±π/2.
                B = Atn90to90((Z + W * e2 * Math.Sin(B0)), Math.Pow(Math.Pow(X, 2) + Math.Pow(Y, 2), 0.5));
            }
            while (Math.Abs(B - B0) > 1e-14);

            W = A * Math.Pow(1 - e2 * Math.Pow(Math.Sin(B), 2), -0.5);
            // The height is p / cos B minus the radius of curvature at the final latitude.
            H = Math.Pow(Math.Pow(X, 2) + Math.Pow(Y, 2), 0.5) / Math.Cos(B) - W;
        }
        /// <summary>
        /// A quadrant-aware arctangent of Y/X giving an angle in [0, 2π). For example, X = -1, Y =
        /// -1 gives π + π/4 = 5π/4. At the origin it returns 0.
        /// </summary>
        public static double Atn0to360(double Y, double X)
        {
            double Result = 0;
            if (X > 0 && Y > 0)
            {
                Result = Math.Atan(Y / X);
            }
            if (X > 0 && Y < 0)
            {
                Result = 2 * Math.PI + Math.Atan(Y / X);
            }
            if (X < 0 && Y > 0)
            {
                Result = Math.PI + Math.Atan(Y / X);
            }
            if (X < 0 && Y < 0)
            {
                Result = Math.PI + Math.Atan(Y / X);
            }
            if (X == 0 && Y > 0)
            {
                Result = Math.PI / 2;
            }
            if (X == 0 && Y < 0)
            {
                Result = 1.5 * Math.PI;
            }
            if (X > 0 && Y == 0)
            {
                Result = 0;
            }
            if (X < 0 && Y == 0)
            {
                Result = Math.PI;
            }
            if (X == 0 && Y == 0)
            {
                Result = 0;
            }
            return Result;
        }

        /// <summary>
        /// Follows the same case analysis as Atn0to360, then maps any result above π down by 2π,
        /// giving (-π, π]. For example, X = -1, Y = -1 gives 5π/4, then -3π/4.
        /// </summary>
        public static double Atn180to180(double Y, double X)
        {
            double Result = 0;
            if (X > 0 && Y > 0)
            {
                Result = Math.Atan(Y / X);
            }
            if (X > 0 && Y < 0)
            {
                Result = 2 * Math.PI + Math.Atan(Y / X);
            }
            if (X < 0 && Y > 0)
            {
                Result = Math.PI + Math.Atan(Y / X);
            }
            if (X < 0 && Y < 0)
            {
                Result = Math.PI + Math.Atan(Y / X);
            }
            if (X == 0 && Y > 0)
            {
                Result = Math.PI / 2;
            }
            if (X == 0 && Y < 0)
            {
                Result = 1.5 * Math.PI;
            }
            if (X > 0 && Y == 0)
            {
                Result = 0;
            }
            if (X < 0 && Y == 0)
            {
                Result = Math.PI;
            }
            if (X == 0 && Y == 0)
            {
                Result = 0;
            }
            if (Result > Math.PI)
            {
                Result = -(2 * Math.PI - Result);
            }
            return Result;
        }

        /// <summary>
        /// Plain atan(Y/X) in (-π/2, π/2), plus the X = 0 cases: ±π/2 by the sign of Y, and 0 when
        /// Y is also 0.
        /// </summary>
        public static double Atn90to90(double Y, double X)
        {
            double Result = 0;
            if (X == 0)
            {
                if (Y > 0)
                {
                    Result = Math.PI / 2;
                }
                if (Y < 0)
                {
                    Result = -(Math.PI / 2);
                }
            }
            else
            {
                Result = Math.Atan(Y / X);
            }
            return Result;
        }



        #endregion

        #region 坐标系统相互转换部分

        /// <summary>
        /// Applies the datum model to the three components in place. None, and any value outside
        /// the listed cases, leaves them unchanged. Bursa and Modensky both go to the same routine,
        /// which helmertformula chooses: 0 selects the simple form. Onetouch has its own routine.
        /// </summary>
        public static void XtoX(ConvertEnum nModel, QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {

            switch (nModel)
            {
                case ConvertEnum.None:
                    break;

                case ConvertEnum.Bursa:
                    if (helmertformula == 0)
                    {
                        XtoX_Bursa_Simple__(sPar, ref X, ref Y, ref Z);
                    }
                    else
                    {
                        X2XBursa(sPar, ref X, ref Y, ref Z);
                    }
                    break;
                case ConvertEnum.Modensky:
                    if (helmertformula == 0)
                    {
                        XtoX_Bursa_Simple__(sPar, ref X, ref Y, ref Z);
                    }
                    else
                    {
                        X2XBursa(sPar, ref X, ref Y, ref Z);
                    }
                    break;
                case ConvertEnum.Onetouch:
                    XtoX_Bursa_False(sPar, ref X, ref Y, ref Z);
                    break;
            }
        }
        #endregion
    }
}
