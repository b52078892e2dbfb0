using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;


namespace QUADATIA.CoordLib
{
    public partial class Coord
    {
        /// <summary>
        /// 从大地坐标计算平面坐标
        /// </summary>
        /// <param name="B">纬度(rad,北纬N,南纬S)</param>
        /// <param name="L">经度(rad,东精E，西经W)</param>
        /// <param name="H">大地高(m)</param>
        /// <param name="B54">投影面上的大地坐标</param>
        /// <param name="L54">投影面坐标系经度</param>
        /// <param name="x">纵坐标X(m)</param>
        /// <param name="y">横坐标Y(m)</param>
        /// <param name="h">正常高(m)</param>
        public static void BLHtoxyh(QUADATIADatumPar datumPar, QUADATIATempPar tempPar,
                                    double B, double L, double H,
                                    ref double x, ref double y, ref double h,
                                    ref double B54, ref double L54, ref double H54)//
        {
            // Set only when both latitude and longitude grid files are configured. When true, the
            // whole datum-conversion, plane-model and height-model block is skipped and the
            // grid-corrected projection stands.
            bool boolResult = false;
            // The encryption flag is copied into the class-level IsEncrypted static on every call,
            // so that static reflects the most recently used parameter set.
            IsEncrypted = datumPar.IsEncrypted;
            if (IsEncrypted == 1)//如果这里有加密
            {
                if (datumPar.IsLimitDevice)
                {
                    // LimitedDeviceID is a comma-separated list and ReceiverID must equal one
                    // entry exactly; entries are not trimmed, so "A, B" would not match "B". With
                    // no match, the outputs get the -9999 sentinel and nothing else is computed.
                    string[] us = datumPar.LimitedDeviceID.Split(',');
                    bool boolbool = false;
                    foreach (string s in us)
                    {
                        if (s == ReceiverID)
                        {
                            boolbool = true;
                            break;
                        }
                    }

                    if (!boolbool)
                    {
                        x = -9999;
                        y = -9999;
                        h = -9999;
                        return;
                    }
                }

                DateTime dt;
                DateTime dt2;
                // Both dates carry only year, month and day, so the file counts as expired only
                // from the day after its expiry date. A stored date that does not exist makes the
                // DateTime constructor throw ArgumentOutOfRangeException.
                dt = new DateTime(datumPar.expirDateYear, datumPar.expirDateMonth, datumPar.expirDateDay);
                dt2 = new DateTime(Now_Year, Now_Month, Now_Day);

                if (dt < dt2)   //如果过期
                {
                    // The message box appears only while the static IsMsgBoxShowed is false and
                    // then sets it, so repeated conversions with an expired file do not show it
                    // again, but each of them still returns -9999.
                    if (!IsMsgBoxShowed)
                    {
                        MessageBox.Show("参数文件已过期!");
                        IsMsgBoxShowed = true;
                    }
                    // On this early return only x, y and h carry the sentinel; B54, L54 and H54
                    // keep whatever the caller passed in.
                    x = -9999;
                    y = -9999;
                    h = -9999;
                    return;
                }
            }

            double X_s = 0;
            double Y_s = 0;
            double Z_s = 0;
            // Height_s keeps the untouched input ellipsoidal height, because H is overwritten by
            // the datum conversion in some branches. The processing-mode-0 height fit and the
            // final height grid both restart from this value.
            double Height_s = H;
            double hh;
            hh = 0;
            h = H;
            double qx = 0, qy = 0;
            double B84, L84, H84;
            // B84 and L84 hold the input position unchanged. The latitude/longitude grids and the
            // height grid at the end are read at this position, never at the converted one.
            B84 = B;
            L84 = L;
            H84 = H;

            // Without the correction grids, B54 and L54 start as the input position and are later
            // replaced by the converted or back-computed local position.
            B54 = B84;
            L54 = L84;

            if (datumPar.IsEnableBGrid != 0 && datumPar.IsEnableLGrid != 0)
            {
                if (datumPar.BGridFile != "" && datumPar.LGridFile != "")
                {
                    // Each grid file is searched first under GeoPath and then under data beside
                    // the assembly. If neither exists, the grid object keeps whatever FilePath it
                    // already held.
                    string strPath = GetAppPath();
                    // Both correction grids are always read as grid model 4, whatever model the
                    // object held before.
                    datumPar.pBFixGrid.Model = 4;
                    if (File.Exists(strPath + "\\GeoPath\\" + datumPar.BGridFile))
                    {
                        datumPar.pBFixGrid.FilePath = strPath + "\\GeoPath\\" + datumPar.BGridFile;
                    }
                    else if (File.Exists(strPath + "\\data\\" + datumPar.BGridFile))
                    {
                        datumPar.pBFixGrid.FilePath = strPath + "\\data\\" + datumPar.BGridFile;
                    }
                    double resgridB;
                    resgridB = Grid.GridFixHeight(datumPar.pBFixGrid, B84, L84);//得到改正i值
                    // The grid value is read as units of 0.0001 arc-second. For example, 36000
                    // becomes 3.6 seconds, then 0.001 degree, then about 1.745e-5 rad, and this is
                    // subtracted from the latitude.
                    resgridB = resgridB / 10000.0 / 3600.0 / 180 * Math.PI;//单位化为弧度
                    B54 = B84 - resgridB;

                    datumPar.pLFixGrid.Model = 4;
                    if (File.Exists(strPath + "\\GeoPath\\" + datumPar.LGridFile))
                    {
                        datumPar.pLFixGrid.FilePath = strPath + "\\GeoPath\\" + datumPar.LGridFile;
                    }
                    else if (File.Exists(strPath + "\\data\\" + datumPar.LGridFile))
                    {
                        datumPar.pLFixGrid.FilePath = strPath + "\\data\\" + datumPar.LGridFile;
                    }
                    double resgridL;
                    resgridL = Grid.GridFixHeight(datumPar.pLFixGrid, B84, L84);//得到改正i值
                    resgridL = resgridL / 10000.0 / 3600.0 / 180 * Math.PI;//单位化为弧度
                    // The longitude correction goes through the same unit conversion and is also
                    // subtracted; xyhtoBLH adds both corrections back.
                    L54 = L84 - resgridL;

                    // Projects the grid-corrected position on the local ellipsoid. On this path
                    // that gives the final x and y, which only the second plane grid below can
                    // still change.
                    Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                    tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                    datumPar.PPs, B54, L54, ref H,
                    ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                    boolResult = true;//将文件存在的标志置为true
                }
            }

            // qx and qy are the projection of the original position on the source ellipsoid. They
            // are computed on every path, but only the processing-mode-0 height fit uses them.
            Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                    tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                    datumPar.PPs, B, L, ref h,
                    ref qx, ref qy, datumPar.PPs.North, datumPar.PPs.Eath);

            if (!boolResult)
            {
                // ConvertModel 3 projects on the source ellipsoid and then applies the conversion
                // to the plane coordinates and height (the else branch below); every other model
                // goes through this block.
                if (datumPar.ConvertModel != 3)
                {
                    // thx and thy are a separate source-ellipsoid projection of the original
                    // position, using a copy of the input height. Plane models 1 and 4 can
                    // transform them instead of x and y.
                    double thh = Height_s;
                    double thx = 0, thy = 0;

                    Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                            tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                            datumPar.PPs, B, L, ref thh,
                            ref thx, ref thy, datumPar.PPs.North, datumPar.PPs.Eath);



                    // Models 1 and 2 go from geodetic to Cartesian on the source ellipsoid, apply
                    // the SPs transformation, return to geodetic on the local ellipsoid and
                    // project there. B, L and H are overwritten with the local values, and later
                    // steps such as the model 4 height fit read those.
                    if (datumPar.ConvertModel == 1 ||
                        datumPar.ConvertModel == 2)
                    {
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                            B, L, H, ref X_s, ref Y_s, ref Z_s);
                        XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref X_s, ref Y_s, ref Z_s);
                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                            X_s, Y_s, Z_s, ref B, ref L, ref H);
                        B54 = B;
                        L54 = L;
                        h = H;
                        Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                        tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                        datumPar.PPs, B, L, ref H,
                        ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        // From UserType 3 up the height output is zeroed right after the
                        // conversion; the height models below can still change it afterwards.
                        if (datumPar.UserType >= 3)
                            h = 0;
                    }
                    else if (datumPar.ConvertModel == 4)
                    {
                        // Model 4 applies the polynomial regression directly to B, L and H, then
                        // projects the result on the local ellipsoid.
                        Malaysian.CalPolyRegForward(ref B, ref L, ref H, datumPar.PolyRegression);
                        B54 = B;
                        L54 = L;
                        h = H;
                        Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                                tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                                datumPar.PPs, B, L, ref H,
                                ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)
                            h = 0;
                    }
                   
                    else if (processingmode == 1)//自定义方式
                    {
                        // Processing mode 1, when none of the conversion models above applies,
                        // runs a Bursa step with all seven parameters set to zero. This moves the
                        // change of ellipsoid through the same Cartesian route that models 1 and 2
                        // use.
                        QUADATIASevenPar sevenPar = new QUADATIASevenPar();

                        sevenPar.DX = 0;
                        sevenPar.DY = 0;
                        sevenPar.DZ = 0;
                        sevenPar.WX = 0;
                        sevenPar.WZ = 0;
                        sevenPar.WY = 0;
                        sevenPar.K = 0;
                        // When the datum file is marked encrypted, Encrypt is called on this zero
                        // parameter set with the stored password before the set is used.
                        if (datumPar.IsEncrypted == 1)   //如果这里有加密
                        {
                            sevenPar.Encrypt(datumPar.EncryptionPWD);
                        }
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                            B, L, H, ref X_s, ref Y_s, ref Z_s);
                        XtoX(Coord.ConvertEnum.Bursa, sevenPar, ref X_s, ref Y_s, ref Z_s);
                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                            X_s, Y_s, Z_s, ref B, ref L, ref H);
                        B54 = B;
                        L54 = L;
                        h = H;
                        Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                        tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                        datumPar.PPs, B, L, ref h,
                        ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)
                            h = 0;
                    }
                    else
                    {
                        // With no conversion, the original position is projected on the source
                        // ellipsoid and h takes the height as it comes back from that call.
                        Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                        tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                        datumPar.PPs, B, L, ref H,
                        ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        h = H;
                    }

                    // PaneModel picks a plane adjustment applied after projection: 1 uses FPs, 2
                    // TFPs, 3 the XY grid, 4 FFPs and 5 a polynomial fit. Model 0 skips this
                    // block, including the back-computation of B54 and L54 at its end.
                    if (datumPar.PaneModel != 0)
                    {
                        if (datumPar.PaneModel == 1)
                        {
                            // Model 1 transforms x and y when a datum conversion or processing
                            // mode 1 produced them. Otherwise it transforms the source projection
                            // thx, thy and copies the result into x and y.
                            if (processingmode == 1 || datumPar.ConvertModel != 0)
                                xtox(datumPar.FPs, ref x, ref y);
                            else
                            {
                                xtox(datumPar.FPs, ref thx, ref thy);//
                                x = thx;
                                y = thy;
                            }
                        }
                        if (datumPar.PaneModel == 5)
                        {
                            Malaysian.CalPolyFitForward(ref x, ref y, datumPar.PolyFit);
                        }
                        else if (datumPar.PaneModel == 2)
                        {
                            TGO_xtox(datumPar.TFPs, ref x, ref y);
                        }
                        else if (datumPar.PaneModel == 4)
                        {
                            // Model 4 always transforms the source projection thx, thy rather than
                            // the converted x, y, then overwrites x and y with the result.
                            Free_xtox(datumPar.FFPs, ref thx, ref thy);
                            x = thx;
                            y = thy;
                        }
                        else if (datumPar.PaneModel == 3)
                        {

                            // Model 3 reads whatever pXYGrid.FilePath already holds; XYGridFile is
                            // only checked for null. A GridFixXY result of -1 leaves x and y
                            // unchanged.
                            if (datumPar.XYGridFile != null)
                            {
                                if (File.Exists(datumPar.pXYGrid.FilePath))
                                {
                                    double EastOffset = 0;
                                    double NorthOffset = 0;
                                    double result = Grid.GridFixXY(datumPar.pXYGrid, x, y, ref NorthOffset, ref EastOffset);
                                    if (result != -1)
                                    {
                                        // EastOffset goes to x and NorthOffset to y, the same
                                        // pairing xyhtoBLH uses when it subtracts them.
                                        x += EastOffset;
                                        y += NorthOffset;
                                    }
                                }
                            }
                        }



                        // After any plane adjustment, the adjusted x and y are projected back on
                        // the local ellipsoid, so B54 and L54 describe the adjusted grid position.
                        // The third output, B_gs4, is discarded.
                        double B_gs4 = 0;
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                              tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                              datumPar.PPs, x, y, h, ref B54, ref L54, ref B_gs4,
                              datumPar.PPs.North, datumPar.PPs.Eath);
                    }

                    // Height model 1 needs a nonzero fit model. Processing mode 0 restarts from
                    // the original ellipsoidal height and evaluates the fit at the source
                    // projection qx, qy; other modes subtract the fit at the final x, y from the
                    // current h.
                    if (datumPar.HeightModel == 1
                        && datumPar.HFixModel != 0)
                    {
                        if (processingmode == 0)//源城（WGS84～Local）方式
                        {
                            h = Height_s;
                            h -= HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, qx, qy);
                        }
                        else//自定义方式
                        {
                            h -= HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x, y);
                        }
                    }
                    else if (datumPar.HeightModel == 2)
                    {
                        // The TGO height correction is evaluated at the final plane coordinates,
                        // after any plane adjustment, and subtracted.
                        h -= TGOHFixCalus(datumPar.THPs, x, y);
                    }
                    else if (datumPar.HeightModel == 4)
                    {
                        // The free height fit is evaluated at B, L. These hold the local position
                        // when a datum conversion overwrote them, and the input position
                        // otherwise.
                        h -= FreeHFixCalus(datumPar.FHPs, B, L);
                    }
                }
                else
                {
                    //加上直接投影方式
                    Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                     tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                     datumPar.PPs, B, L, ref H,
                     ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                    h = H;
                    // The conversion parameters are applied to the projected x, y and the height
                    // as three components. xyhtoBLH handles this model by calling XtoX_Bursa on
                    // the plane values before its inverse projection.
                    XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref x, ref y, ref h);
                }
            }

            //新加二次格网改正
            if (datumPar.IsEnable2ndXYGrid != 0)
            {
                // The second plane grid runs on every path that did not return early, including
                // the latitude/longitude grid path; xyhtoBLH removes it before anything else.
                if (datumPar.XYGridFile2 != "")
                {
                    if (File.Exists(datumPar.pXYGrid2.FilePath))
                    {
                        double EastOffset = 0;
                        double NorthOffset = 0;
                        double result = Grid.GridFixXY(datumPar.pXYGrid2, x, y, ref NorthOffset, ref EastOffset);
                        if (result != -1)
                        {
                            x += EastOffset;
                            y += NorthOffset;
                        }
                    }
                }
            }

            // The height grid runs only for UserType 1 or below. It replaces any height computed
            // above with the original ellipsoidal height minus the grid value.
            if (datumPar.HeightModel == 3 && datumPar.UserType <= 1)
            {
                if (datumPar.HGridFile != "" && datumPar.HGridFile.Length > 4 && datumPar.HGridFile.IndexOf('.') > 0)
                {
                    string strPath = GetAppPath();
                    // The file type comes from the last three characters of the name, compared
                    // case-insensitively. For example, "geoid.grd" gives "GRD" and model 4, while
                    // ZGF, GGF and BIN give models 1 to 3; any other extension leaves the previous
                    // model in place.
                    switch (datumPar.HGridFile.Substring(datumPar.HGridFile.Length - 3, 3).ToUpper())
                    {
                        case "ZGF":
                            //加密
                            datumPar.pHFixGrid.Model = 1;
                            break;
                        case "GGF":
                            //国测局水准模型格网
                            datumPar.pHFixGrid.Model = 2;
                            break;
                        case "BIN":
                            //天宝高程拟合
                            datumPar.pHFixGrid.Model = 3;
                            break;
                        case "GRD":
                            //任意高程文件
                            datumPar.pHFixGrid.Model = 4;
                            break;
                    }

                    if (File.Exists(strPath + "\\GeoPath\\" + datumPar.HGridFile))
                    {
                        datumPar.pHFixGrid.FilePath = strPath + "\\GeoPath\\" + datumPar.HGridFile;
                    }
                    else if (File.Exists(strPath + "\\data\\" + datumPar.HGridFile))
                    {

                        datumPar.pHFixGrid.FilePath = strPath + "\\data\\" + datumPar.HGridFile;
                    }

                    // Checked again after the lookup, because FilePath may still hold an older
                    // path or none at all. The grid is read at the input position B84, L84.
                    if (File.Exists(datumPar.pHFixGrid.FilePath))
                    {
                        hh = Grid.GridFixHeight(datumPar.pHFixGrid, B84, L84);
                        h = Height_s - hh;
                    }

                }
            }

        }


        /// <summary>
        /// 获取客户端路径
        /// </summary>
        /// <returns>返回路径</returns>
        public static string GetAppPath()
        {
            // Takes the executing assembly's CodeBase URI, turns forward slashes into backslashes,
            // and matches from after the "file:" prefix and its backslashes (or from the start) up
            // to, but not including, the last backslash segment, which drops the assembly file
            // name. A trailing backslash is appended so callers can concatenate folder names
            // directly.
            string appPath = "";
            Match objMatch =
                Regex.Match(
                    Assembly.GetExecutingAssembly().GetName().CodeBase.Replace("/", "\\"),
                    @"(?<=file:\\\\|^)(?:[^\\]+)?(\\[^\\]+)+(?=\\[^\\]+)");
            if (!objMatch.Success)
            {
                // A CodeBase that does not fit this shape raises a plain Exception; none of the
                // conversions here catch it, so it reaches their callers.
                throw new Exception("Get execute path error." +
                    "Can not run on this system.");
            }
            appPath = objMatch.Value + "\\";
            return appPath;
        }


        /// <summary>
        /// 投影平面坐标计算大地坐标
        /// </summary>
        /// <param name="x">纵坐标X(m)</param>
        /// <param name="y">横坐标Y(m)</param>
        /// <param name="h">大地高(m)</param>
        /// <param name="B">纬度(rad,北纬N,南纬S)</param>
        /// <param name="L">经度(rad,东精E，西经W)</param>
        /// <param name="H">正常高(m)</param>
        public static void xyhtoBLH(QUADATIADatumPar datumPar, QUADATIATempPar tempPar,
                                    double x, double y, double h,
                                    ref double B,
                                    ref double L,
                                    ref double H)
        {
            // As in the forward method, this is set only on the latitude/longitude grid path, and
            // it makes the method skip all plane, height and datum models.
            bool boolResult = false;

            // Unlike BLHtoxyh, no device or expiry check runs here; only the IsEncrypted static is
            // refreshed.
            IsEncrypted = datumPar.IsEncrypted;

            // x2 and y2 keep the plane coordinates exactly as passed in, before the second grid is
            // removed; the TGO height model reads them.
            double x2 = x;
            double y2 = y;
            double X_s = 0;
            double Y_s = 0;
            double Z_s = 0;
            double h2 = -1;
            // H starts as the input height, so paths that never assign it return h unchanged.
            H = h;
            // xx and yy also keep the input plane coordinates; the processing-mode-1 height fit is
            // evaluated there.
            double xx = x;
            double yy = y;
            double xx_temp;
            double yy_temp;
            //加入计算二次格网改正
            if (datumPar.IsEnable2ndXYGrid != 0)
            {
                if (datumPar.XYGridFile2 != "")
                {
                    if (File.Exists(datumPar.pXYGrid2.FilePath))
                    {
                        // The offsets are read twice because the forward grid was read at the
                        // uncorrected point. For example, offsets of 0.5 and 0.3 at (1000, 2000)
                        // give an estimate of (999.5, 1999.7). If the offsets there are 0.49 and
                        // 0.29, the result is (999.51, 1999.71).
                        xx_temp = x;
                        yy_temp = y;
                        double EastOffset = 0;
                        double NorthOffset = 0;
                        double result = Grid.GridFixXY(datumPar.pXYGrid2, x, y, ref NorthOffset, ref EastOffset);
                        if (result != -1)
                        {
                            xx_temp -= EastOffset;
                            yy_temp -= NorthOffset;
                        }
                        // The second lookup at the estimated point is what gets subtracted from
                        // the original input. If that lookup returns -1, x and y stay as passed
                        // in, even when the first lookup succeeded.
                        result = Grid.GridFixXY(datumPar.pXYGrid2, xx_temp, yy_temp, ref NorthOffset, ref EastOffset);
                        if (result != -1)
                        {
                            x -= EastOffset;
                            y -= NorthOffset;
                        }
                    }
                }
            }
            if (datumPar.IsEnableBGrid != 0 && datumPar.IsEnableLGrid != 0)
            {
                if (datumPar.BGridFile != "" && datumPar.LGridFile != "")
                {
                    // With latitude/longitude grids, the plane point is first projected back on
                    // the local ellipsoid. The grids are then read at that local position, whereas
                    // the forward conversion read them at the source position.
                    xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                           tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                           datumPar.PPs, x, y, h, ref B, ref L, ref H,
                           datumPar.PPs.North, datumPar.PPs.Eath);
                    string strPath = GetAppPath();
                    datumPar.pBFixGrid.Model = 4;
                    if (File.Exists(strPath + "\\GeoPath\\" + datumPar.BGridFile))
                    {
                        datumPar.pBFixGrid.FilePath = strPath + "\\GeoPath\\" + datumPar.BGridFile;
                    }
                    else if (File.Exists(strPath + "\\data\\" + datumPar.BGridFile))
                    {

                        datumPar.pBFixGrid.FilePath = strPath + "\\data\\" + datumPar.BGridFile;
                    }
                    double resgridB;
                    resgridB = Grid.GridFixHeight(datumPar.pBFixGrid, B, L);//得到改正i值
                    // Same 0.0001 arc-second to radian conversion as the forward method; here the
                    // correction is added, reversing the forward subtraction.
                    resgridB = resgridB / 10000.0 / 3600.0 / 180 * Math.PI;//单位化为弧度
                    B = B + resgridB;

                    datumPar.pLFixGrid.Model = 4;
                    if (File.Exists(strPath + "\\GeoPath\\" + datumPar.LGridFile))
                    {
                        datumPar.pLFixGrid.FilePath = strPath + "\\GeoPath\\" + datumPar.LGridFile;
                    }
                    else if (File.Exists(strPath + "\\data\\" + datumPar.LGridFile))
                    {
                        datumPar.pLFixGrid.FilePath = strPath + "\\data\\" + datumPar.LGridFile;
                    }
                    double resgridL;
                    resgridL = Grid.GridFixHeight(datumPar.pLFixGrid, B, L);//得到改正i值
                    resgridL = resgridL / 10000.0 / 3600.0 / 180 * Math.PI;//单位化为弧度
                    L = L + resgridL;
                    // B and L are final on this path; only the height grid at the end can still
                    // change H.
                    boolResult = true;//将文件存在的标志置为true
                }
            }

            if (!boolResult)
            {
                if (datumPar.ConvertModel != 3)
                {
                    // Plane adjustments are removed before the height and datum steps so that
                    // those steps see plain projected coordinates. Models 1, 2 and 4 call their
                    // _false counterparts, 5 calls the backward polynomial fit, and 3 subtracts
                    // grid offsets.
                    if (datumPar.PaneModel != 0)
                    {
                        if (datumPar.PaneModel == 1)
                        {
                            xtox_false(datumPar.FPs, ref x, ref y);
                        }
                        else if (datumPar.PaneModel == 5)
                        {
                            Malaysian.CalPolyFitBackward(ref x, ref y, datumPar.PolyFit);
                        }
                        else if (datumPar.PaneModel == 2)
                        {
                            TGO_xtox_false(datumPar.TFPs, ref x, ref y);
                        }
                        else if (datumPar.PaneModel == 4)
                        {
                            Free_xtox_false(datumPar.FFPs, ref x, ref y);
                        }
                        else if (datumPar.PaneModel == 3)
                        {


                            if (datumPar.XYGridFile != null)
                            {
                                if (File.Exists(datumPar.pXYGrid.FilePath))
                                {
                                    double EastOffset = 0;
                                    double NorthOffset = 0;
                                    // Unlike the second grid, the offsets here are read once, at
                                    // the adjusted input point, with no second pass.
                                    double result = Grid.GridFixXY(datumPar.pXYGrid, x, y, ref NorthOffset, ref EastOffset);
                                    if (result != -1)
                                    {
                                        x -= EastOffset;
                                        y -= NorthOffset;
                                    }

                                }
                            }
                        }
                    }

                    //20060801修改：当为TGO高程拟合方式的时候，应该先求出相应的平面坐标，然后
                    //再根据平面坐标求出H后
                    //再求出相应的大地坐标



                    if (datumPar.HeightModel == 1
                            && datumPar.HFixModel != 0)
                    {
                        if (processingmode == 0)//源城（WGS84～Local）方式
                        {
                            if (datumPar.ConvertModel == 0)
                            {
                                // With no datum conversion, the fit is evaluated at the plane
                                // coordinates after the plane adjustment was removed.
                                H = h + HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x, y);
                            }
                            else
                            {
                                // B and L are not known yet here; the height is set again once
                                // the datum step below has found them.
                                double x3 = 0, y3 = 0;
                                Btox((Coord.ProjectionEnum)datumPar.ProjModel,
                                 tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                                 datumPar.PPs, B, L, ref H, ref x3, ref y3, datumPar.PPs.North, datumPar.PPs.Eath);

                                H = h + HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x3, y3);
                            }
                        }
                        else//自定义方式
                        {
                            // Processing mode 1 evaluates the fit at the input plane coordinates
                            // xx, yy and copies the result into h, so the datum step below starts
                            // from the corrected height.
                            H = h + HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, xx, yy);
                            h = H;
                        }
                        h2 = H;
                    }
                    else if (datumPar.HeightModel == 2)
                    {
                        // The TGO correction is added to h at the original input coordinates x2,
                        // y2. H is not set here, so it comes from the datum step or stays as the
                        // input.
                        h += TGOHFixCalus(datumPar.THPs, x2, y2);
                    }
                    if (datumPar.HeightModel == 4)
                    {
                        // The fit is evaluated at B, L on the ellipsoid the forward conversion used.
                        int ellips = datumPar.ConvertModel == 0 && processingmode == 0 ? datumPar.SouceEllips : datumPar.LocalEllips;
                        double hFree = 0;
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[ellips].A, tempPar.pEllipser[ellips].F,
                             datumPar.PPs, x, y, h, ref B, ref L, ref hFree, datumPar.PPs.North, datumPar.PPs.Eath);
                        h += FreeHFixCalus(datumPar.FHPs, B, L);
                        H = h;
                    }

                    // Models 1 and 2 project back on the local ellipsoid and go to Cartesian using
                    // h. They then apply the inverse SPs transformation and return to geodetic on
                    // the source ellipsoid, which sets the final B, L and H.
                    if (datumPar.ConvertModel == 1 ||
                        datumPar.ConvertModel == 2)
                    {
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                               tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                               datumPar.PPs, x, y, h, ref B, ref L, ref H,
                               datumPar.PPs.North, datumPar.PPs.Eath);
                        BtoX(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                                B, L, h, ref X_s, ref Y_s, ref Z_s);
                        // The class-level helmertformula picks the inverse routine: 0 selects
                        // XtoX_Bursa_Simple_False__, and any other value selects X2XBursa_Inverse.
                        if (helmertformula == 0)
                        {
                            XtoX_Bursa_Simple_False__(datumPar.SPs, ref X_s, ref Y_s, ref Z_s);
                        }
                        else
                        {
                            X2XBursa_Inverse(datumPar.SPs, ref X_s, ref Y_s, ref Z_s);
                        }


                        XtoB(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                                X_s, Y_s, Z_s, ref B, ref L, ref H);
                    }
                    else if (datumPar.ConvertModel == 4)//平面回归
                    {
                        // The regression model projects back on the local ellipsoid, then inverts
                        // the polynomial regression on B, L and H.
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                         tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                         datumPar.PPs, x, y, h, ref B, ref L, ref H,
                         datumPar.PPs.North, datumPar.PPs.Eath);
                        Malaysian.CalPolyRegBackward(ref B, ref L, ref H, datumPar.PolyRegression);
                    }
                    else if (processingmode == 1)//自定义方式
                    {
                        // Processing mode 1 moves from the local to the source ellipsoid through
                        // Cartesian coordinates, with no transformation applied between BtoX and
                        // XtoB.
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                         tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                         datumPar.PPs, x, y, h, ref B, ref L, ref H,
                         datumPar.PPs.North, datumPar.PPs.Eath);
                        BtoX(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                                B, L, H, ref X_s, ref Y_s, ref Z_s);
                        XtoB(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                                X_s, Y_s, Z_s, ref B, ref L, ref H);
                        if (processingmode == 0)
                        {
                            if (!(datumPar.HeightModel == 1
                            && datumPar.HFixModel != 0))
                            {
                                H = h;
                            }
                        }
                    }
                    else
                    {
                        // With no conversion, this is an inverse projection on the source
                        // ellipsoid. The height from xtoB lands in H2 and is discarded, so H keeps
                        // the value set above.
                        double H2 = 0;
                        xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                        tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                        datumPar.PPs, x, y, h, ref B, ref L, ref H2,
                        datumPar.PPs.North, datumPar.PPs.Eath);
                    }

                    // When a height fit ran in processing mode 0 with a datum conversion, the height
                    // is the grid height plus the anomaly at the source projection of the position
                    // just found.
                    if (h2 != -1 && processingmode == 0 && datumPar.ConvertModel != 0)
                    {
                        // H3 is a copy of H passed by ref, so whatever Btox does to its height
                        // argument does not reach H before H is reassigned.
                        double x3 = 0, y3 = 0, H3 = H;
                        Btox((Coord.ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                             datumPar.PPs, B, L, ref H3, ref x3, ref y3, datumPar.PPs.North, datumPar.PPs.Eath);
                        H = h + HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x3, y3);
                    }
                }
                else
                {
                    // ConvertModel 3 applies XtoX_Bursa to the plane coordinates and height first,
                    // then projects back on the source ellipsoid with the result as height.
                    XtoX_Bursa(datumPar.SPs, ref x, ref y, ref h);
                    H = h;
                    xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                         tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                         datumPar.PPs, x, y, h, ref B, ref L, ref H,
                         datumPar.PPs.North, datumPar.PPs.Eath);
                }
            }



            // The height grid runs only for UserType 1 or below. This method does not look the
            // file up; it uses whatever FilePath the grid object already holds, for example one
            // set by BLHtoxyh. H becomes the grid value plus h, read at the final B, L.
            if (datumPar.HeightModel == 3 && datumPar.UserType <= 1)
            {
                // An empty FilePath skips the grid even when HeightModel is 3, so H keeps the
                // value from the steps above.
                if (datumPar.pHFixGrid.FilePath != "")
                {
                    if (File.Exists(datumPar.pHFixGrid.FilePath))
                    {
                        double resH = Grid.GridFixHeight(datumPar.pHFixGrid, B, L);
                        H = resH + h;
                    }
                }
            }
        }



        /// <summary>
        /// 计算局部坐标系下X,Y,Z,B,L,H
        /// </summary>
        /// <param name="datumPar"></param>
        /// <param name="tempPar"></param>
        /// <param name="x">纵坐标X(m)</param>
        /// <param name="y">横坐标Y(m)</param>
        /// <param name="h">大地高(m)</param>
        /// <param name="B">大地坐标纬度(rad)</param>
        /// <param name="L">大地坐标经度(rad)</param>
        /// <param name="H">大地坐标高度||正常高</param>
        /// <param name="X">局部坐标系下X</param>
        /// <param name="Y">局部坐标系下Y</param>
        /// <param name="Z">局部坐标系下Z</param>
        public static void xyh2LocalXYZBLH(QUADATIADatumPar datumPar, QUADATIATempPar tempPar,
                                           double x,
                                           double y,
                                           double h,
                                           ref double B,
                                           ref double L,
                                           ref double H,
                                           ref double X,
                                           ref double Y,
                                           ref double Z)
        {
            // Only plane model 1 is removed here. Other PaneModel values and any datum conversion
            // are not applied, so the result is the local-ellipsoid position of the projected
            // point.
            double x2 = x;
            double y2 = y;
            if (datumPar.PaneModel == 1)
            {
                xtox_false(datumPar.FPs, ref x, ref y);
            }
            // The inverse projection uses the local ellipsoid; its height output is overwritten on
            // the next line, so H and the Cartesian result use the input h.
            xtoB((Coord.ProjectionEnum)datumPar.ProjModel,
                 tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                 datumPar.PPs, x, y, h, ref B, ref L, ref H,
                 datumPar.PPs.North, datumPar.PPs.Eath);
            H = h;
            // Cartesian X, Y and Z are computed on the local ellipsoid from B, L and the input
            // height.
            BtoX(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F,
                    B, L, H, ref X, ref Y, ref Z);


        }

        /// <summary>
        /// 从大地坐标系Xl，Yl，Zl计算局部坐标系下X,Y,Z,B,L,H
        /// </summary>
        /// <param name="datumPar"></param>
        /// <param name="tempPar"></param>
        /// <param name="X84">大地坐标X</param>
        /// <param name="Y84">大地坐标Y</param>
        /// <param name="Z84">大地坐标Z</param>
        /// <param name="X">局部坐标系下X</param>
        /// <param name="Y">局部坐标系下Y</param>
        /// <param name="Z">局部坐标系下Z</param>
        /// <param name="B">大地坐标纬度(rad)</param>
        /// <param name="L">大地坐标经度(rad)</param>
        /// <param name="H">大地坐标高度||正常高</param>
        public static void XYZ2LocalXYZBLH(QUADATIADatumPar datumPar, QUADATIATempPar tempPar,
                                           double X84,
                                           double Y84,
                                           double Z84,
                                           ref double X,
                                           ref double Y,
                                           ref double Z,
                                           ref double B,
                                           ref double L,
                                           ref double H)
        {

            double B84 = 0;
            double L84 = 0;
            double H84 = 0;
            double x = 0;
            double y = 0;
            double height_s = 0;



            // The Cartesian input is first converted to geodetic coordinates on the source
            // ellipsoid; B84, L84 and H84 start at zero only so they are assigned before being
            // passed by ref.
            XtoB(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F,
                    X84, Y84, Z84, ref B84, ref L84, ref H84);
            // The geodetic position goes through a BLHtoxyh overload and then through
            // xyh2LocalXYZBLH, whose B, L, H and X, Y, Z outputs are the results of this method.
            BLHtoxyh(datumPar, tempPar, B84, L84, H84, ref height_s, ref x, ref y);
            xyh2LocalXYZBLH(datumPar, tempPar, height_s, x, y, ref B, ref L, ref H, ref X, ref Y, ref Z);
        }


    }

}
