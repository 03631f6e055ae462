/*
 * Extension methods on IBeam compute design resistances of a beam at the point ptInt: plastic and
 * elastic bending moment, a resistance from the section modulus over the beam length, shear and
 * axial yielding. Each reads the yield strength Fy through a Material built from the beam's
 * material name. Each then picks a factor by eDesignEffortsStandard: EC3 multiplies by 0.9 and
 * LRFD divides by 1.67, with shear as the exception. A null beam or any other standard returns 0.
 * The methods share no state and can be called in any order.
 */
using System;
using AstSTEELAUTOMATIONLib;
using Point3d = DSCGEOMCOMLib.Point3d;


namespace JointDesignUtils
{
public static class BeamExtension
{
    #region "Calcs Methods"
    /// <summary>
    /// Bending resistance from the plastic modulus at ptInt times Fy, scaled by 0.001. Example: a
    /// modulus of 1000 and Fy 355 give WFy 355, so EC3 returns 0.9·355 = 319.5 and LRFD returns
    /// 355/1.67 ≈ 212.6.
    /// </summary>
    public static double GetMPlastic(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double MPlastic = 0;
        if (beam != null)
        {
            double plastMod = PlasticModulus.GetPlasticModulus(beam, 0.0, 0.0, ptInt);
            Material mat = new Material(beam.Material.ToString());
            double WFy = plastMod * mat.Fy * 0.001;
            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                MPlastic = 0.9 * WFy;
            }
            else if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                double LRFDRatio = 1.67;
                MPlastic = WFy / LRFDRatio;
            }
        }
        return MPlastic;
    }

    /// <summary>
    /// Same steps and factors as GetMPlastic, with the modulus taken from ElasticModulus instead of
    /// PlasticModulus.
    /// </summary>
    public static double GetMElastic(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double MElastic = 0;
        if (beam != null)
        {
            double elastMod = ElasticModulus.GetElasticModulus(beam, 0.0, 0.0, ptInt);
            Material mat = new Material(beam.Material.ToString());
            double WFy = elastMod * mat.Fy * 0.001;
            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                MElastic = 0.9 * WFy;
            }
            else if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                double LRFDRatio = 1.67;
                MElastic = WFy / LRFDRatio;
            }
        }
        return MElastic;
    }

    /// <summary>
    /// Resistance 2·a·W·Fy·r/l, where W is the plastic modulus, r is fixed at 4 and l is the
    /// distance between the origins of the beam's physical start and end coordinate systems. Unlike
    /// the moment methods, WFy is not scaled by 0.001. Example: WFy 1000 and l 2000 give
    /// 2·0.9·1000·4/2000 = 3.6 under EC3 and 8000/3340 ≈ 2.40 under LRFD.
    /// </summary>
    public static double GetTRPlastic(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double TR = 0;
        if (beam != null)
        {
            double plastMod = PlasticModulus.GetPlasticModulus(beam, 0.0, 0.0, ptInt);
            Material mat = new Material(beam.Material.ToString());
            double WFy = plastMod * mat.Fy;

            double r = 4;
            // If the two origins coincide, l is 0 and the double division gives infinity, or NaN
            // when WFy is also 0, rather than throwing.
            double l = beam.PhysicalCSStart.Origin.DistanceTo(beam.PhysicalCSEnd.Origin); // beam length

            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                double a = 0.9;
                TR = 2 * a * WFy * (r / l);
            }
            else if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                double g = 1.67;
                TR = 2 * WFy * r / (g * l);
            }
        }
        return TR;
    }

    /// <summary>
    /// Same formula and factors as GetTRPlastic, with the elastic modulus in place of the plastic
    /// one.
    /// </summary>
    public static double GetTRElastic(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double TR = 0;
        if (beam != null)
        {
            double elastMod = ElasticModulus.GetElasticModulus(beam, 0.0, 0.0, ptInt);
            Material mat = new Material(beam.Material.ToString());
            double WFy = elastMod * mat.Fy;

            double r = 4;
            double l = beam.PhysicalCSStart.Origin.DistanceTo(beam.PhysicalCSEnd.Origin); // beam length

            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                double a = 0.9;
                TR = 2 * a * WFy * (r / l);
            }
            else if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                double g = 1.67;
                TR = 2 * WFy * r / (g * l);
            }
        }
        return TR;
    }

    /// <summary>
    /// Shear resistance 0.6·Fy·Av·Cv. EC3 uses phi = 1, and LRFD divides by 1.5 rather than the
    /// 1.67 used elsewhere. Example: Fy 355, Av 1000 and Cv 1 give 213000 under EC3 and 142000
    /// under LRFD. Section shapes other than I, IAsym and T leave Av at 0 and so return 0.
    /// </summary>
    public static double GetVR(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double V = 0;
        if (beam != null)
        {
            Material mat = new Material(beam.Material.ToString());

            double phi = 1;
            double f = 1.5;
            double Fy = mat.Fy;
            double E = mat.E;

            // getGeometricalDataAtPoint is given a copy of ptInt moved into the profile's own
            // coordinate system, while ProfileData below still receives the original ptInt.
            IPoint3d ptProf = (IPoint3d)new Point3d();
            ptProf.setFrom(ptInt);
            ptProf.TransformBy(beam.GetMatProf2WCS().Inverse);

            IProfType profType = beam.getProfType();
            string sProf;
            profType.getSectionShape(out sProf);

            double h = 0;
            double tw = 0;
            double Av = 0;
            double Cv = 0;
            switch (sProf)
            {
                case "I":
                case "IAsym":
                    h = profType.getGeometricalDataAtPoint(eProfCommonData.eProfCommonData_Prof_bw, ptProf);
                    tw = profType.getGeometricalDataAtPoint(eProfCommonData.eProfCommonData_Prof_tw, ptProf);
                    Cv = 1;
                    ProfileData myInWebProfData = new ProfileData(beam, ptInt);
                    Av = myInWebProfData.ShearArea;
                    double kv = 5;
                    // A zero or negative web thickness returns 0 at once, before the standard is
                    // checked, so h/tw is never divided by zero.
                    if (Utils.Equals(tw, 0) || tw < 0)
                    {
                        return 0;
                    }
                    // Up to 1.10·√(kv·E/Fy) the factor stays 1; only more slender webs lower Cv.
                    if (Utils.Equals(h / tw, 2.24 * Math.Sqrt(E / Fy)) || h / tw < 2.24 * Math.Sqrt(E / Fy))
                    {
                        Cv = 1;
                    }
                    else if (Utils.Equals(h / tw, 1.10 * Math.Sqrt(kv * E / Fy)) || h / tw < 1.10 * Math.Sqrt(kv * E / Fy))
                    {
                        Cv = 1;
                    }
                    else if (1.37 * Math.Sqrt(kv * E / Fy) > h / tw)
                    {
                        Cv = 1.10 * Math.Sqrt(kv * E / Fy) / (h / tw);
                    }
                    else
                    {
                        Cv = 1.51 * E * kv / (Math.Pow(h / tw, 2) * Fy);
                    }
                        break;

                case "T":
                    h = profType.getGeometricalDataAtPoint(eProfCommonData.eProfCommonData_Prof_bw, ptProf);
                    tw = profType.getGeometricalDataAtPoint(eProfCommonData.eProfCommonData_Prof_tw, ptProf);
                    Cv = 1;
                    ProfileData myInWebProfData_T = new ProfileData(beam, ptInt);
                    Av = myInWebProfData_T.ShearArea;
                    double kvT = 1.2;
                    if (Utils.Equals(tw, 0) || tw < 0)
                    {
                        return 0;
                    }
                    if (Utils.Equals(h / tw, 1.10 * Math.Sqrt(kvT * E / Fy)) || h / tw < 1.10 * Math.Sqrt(kvT * E / Fy))
                    {
                        Cv = 1;
                    }
                    else if (1.37 * Math.Sqrt(kvT * E / Fy) > h / tw)
                    {
                        Cv = 1.10 * Math.Sqrt(kvT * E / Fy) / (h / tw);
                    }
                    else
                    {
                        Cv = 1.51 * E * kvT / (Math.Pow(h / tw, 2) * Fy);
                    }
                    break;
            }

            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                V = phi * 0.6 * Fy * Av * Cv; // [N]
            }
            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                V = (0.6 * Fy * Av * Cv) / f;
            }
        }
        return V;
    }

    /// <summary>
    /// Axial yield resistance A·Fy, using the sectional area from ProfileData at ptInt. Example: A
    /// 1000 and Fy 355 give 319500 under EC3 and about 212575 under LRFD.
    /// </summary>
    public static double GetPYielding(this IBeam beam, eDesignEffortsStandard standard, IPoint3d ptInt)
    {
        double N = 0;
        if (beam != null)
        {
            ProfileData myProfData = new ProfileData(beam, ptInt);
            Material mat = new Material(beam.Material.ToString());
            double A = myProfData.SectionalArea;
            double Fy = mat.Fy;
            if (standard == eDesignEffortsStandard.eDesignEffortsStandard_EC3)
            {
                N = 0.9 * A * Fy;
            }
            else if (standard == eDesignEffortsStandard.eDesignEffortsStandard_LRFD)
            {
                double f = 1.67;
                N = A * Fy / f;
            }
        }
        return N; //in [N]
    }
    #endregion
}
}
