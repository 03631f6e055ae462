/*
 * Computes the plastic section modulus (Wpl) of steel cross-sections, either read from a profile's
 * stored data or derived from a planar contour. For a valid contour, GetPlasticModulus first runs
 * CalculateWplUsingFormula. In that path SplitPolygon cuts a rotated contour into slabs between
 * vertex x positions, GetPolygonsFromArea cuts each slab into pieces, GetPolygonData reduces each
 * piece to a strip, and DistanceFromDatumLineToNeutralAxis sums the strips about the equal-area
 * axis. If that yields about zero, CalculateWplUsingAproxDist searches for the equal-area line
 * iteratively instead. The beam and haunch overloads only build a contour and feed it into this
 * path, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils;
public static class PlasticModulus
{
    /// <summary>
    /// Returns the profile's tabulated modulus: Wzpl when the beam is rotated, Wypl otherwise, and
    /// 0 when the profile supplies no structural data.
    /// </summary>
    public static double GetPlasticCrossSectModulus(IProfType beamProfType, bool bIsBeamRotated)
    {
        IProfCalcVal? val = beamProfType.getStructuralDataInfo();

        if (val != null)
        {
            return bIsBeamRotated ? val.Wzpl : val.Wypl;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A contour not reported as kPolyValid returns 0 with no calculation. The fallback runs only
    /// when the formula result passes Utils.Equals against 0, so a small but nonzero formula result
    /// is returned as it is.
    /// </summary>
    public static double GetPlasticModulus(ModuleData data)
    {
        double dPlasticModulus = 0;
        if (data.contour.Validity == ePolyValidity.kPolyValid)
        {
            // First attempt to calculate Wpl using the formula
            dPlasticModulus = CalculateWplUsingFormula(data);

            // If the formula result is close to zero, try to calculate Wpl using approximate distance method
            if (Utils.Equals(dPlasticModulus, 0))
            {
                dPlasticModulus = CalculateWplUsingAproxDist(data.contour);
            }
        }
        return dPlasticModulus;
    }

    /// <summary>
    /// Gives the Wpl of the beam's section at ptInt, with bands of depth dfTopCut and dfBottomCut
    /// removed from the top and bottom, minus the Wpl of a rectangle measured inside the section
    /// and cut by the same bands. A cut depth of zero or below leaves that side untouched.
    /// </summary>
    public static double GetPlasticModulus(IBeam beam, double dfTopCut, double dfBottomCut, IPoint3d ptInt)
    {
        IPlane pl = (IPlane)new DSCGEOMCOMLib.plane();
        // The cutting plane passes through ptInt with the beam's start X axis as its normal, so
        // the polygons found are the cross-section at that point.
        pl.CreateFromPointAndNormal(ptInt, beam.PhysicalCSStart.XAxis);

        IAugPolygonsArray polys = beam.getOuterAugPolygonsAtPlane(eBodyContext.kNormal, pl, ptInt, 1e-06);

        IAugPolygon3d profilePolygon = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
        // The first polygon becomes the base and any further pieces are added into it, so a
        // section made of several outer loops is handled as one polygon. With no polygons the base
        // stays empty.
        if (polys.Count != 0)
        {
            profilePolygon.setFrom(polys[0]);
            if (polys.Count > 1)
            {
                IAugPolygonsArray aryTmp = (IAugPolygonsArray)new DSCGEOMCOMLib.AugPolygonsArray();
                for (int i = 1; i < polys.Count; i++)
                {
                    aryTmp.Add(polys[i]);
                }
                profilePolygon.AddPolygons(aryTmp);
            }
        }
        // Moves the section from world coordinates into the profile's own plane, so the Extents x
        // and y read below run along the section's width and height directions.
        profilePolygon.TransformBy(beam.GetMatProf2WCS().Inverse);

        IAugPolygon3d polyToSubtract1 = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
        IAugPolygon3d polyToSubtract2 = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
        IAugPolygon3d profileFilled = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();

        // The filled rectangle is built only for IBeam objects, and only when lines along the mid
        // Y and Z axes each hit the unlimited body exactly four times. Otherwise it stays empty
        // and, if not reported valid, contributes 0 to the subtraction at the end.
        if (beam.IsKindOf(eClassType.kIBeamItf))
        {
            IAstModeler modeler = beam.getAstModeler(eBodyContext.kUnlimited);
            ILine3d ln1 = (ILine3d)new DSCGEOMCOMLib.Line3d();
            ILine3d ln2 = (ILine3d)new DSCGEOMCOMLib.Line3d();
            IPoint3d ptStart = beam.getClosestPointToSystemline(ptInt, true);
            ln1.CreateFromVectorAndPoint(ptStart, beam.PhysicalCSMid.YAxis);
            ln2.CreateFromVectorAndPoint(ptStart, beam.PhysicalCSMid.ZAxis);
            IPoint3dArray pts1 = modeler.intersectWithLine(ln1);
            IPoint3dArray pts2 = modeler.intersectWithLine(ln2);
            if (pts1.Count == 4 && pts2.Count == 4)
            {
                // After sorting along each axis, the inner two of the four hits span the
                // rectangle. Their distances give its width and height, and the rectangle is
                // centred on the local origin.
                Utils.SortPoints(ref pts1, beam.PhysicalCSMid.YAxis);
                Utils.SortPoints(ref pts2, beam.PhysicalCSMid.ZAxis);
                double dfWidth = pts1[1].DistanceTo(pts1[2]);
                double dfHeight = pts2[1].DistanceTo(pts2[2]);

                IPoint3d pt1 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                IPoint3d pt2 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                IPoint3d pt3 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                IPoint3d pt4 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                pt1.Create(-dfWidth / 2, dfHeight / 2, 0);
                pt2.Create(dfWidth / 2, dfHeight / 2, 0);
                pt3.Create(dfWidth / 2, -(dfHeight / 2), 0);
                pt4.Create(-dfWidth / 2, -(dfHeight / 2), 0);
                profileFilled.AppendVertex(pt1);
                profileFilled.AppendVertex(pt2);
                profileFilled.AppendVertex(pt3);
                profileFilled.AppendVertex(pt4);
            }
        }

        IPoint3d ptPoly1 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IPoint3d ptPoly2 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IPoint3d ptPoly3 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IPoint3d ptPoly4 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        // Top band: a rectangle from one unit above the section down to MaxPoint.y - dfTopCut, one
        // unit wider than the section on each side so the whole width is cleared. Example: extents
        // y -150..150 and dfTopCut 20 remove everything above y = 130.
        if (dfTopCut > 0 && !Utils.Equals(dfTopCut, 0))
        {
            ptPoly1.Create(profilePolygon.Extents.MaxPoint.x + 1, profilePolygon.Extents.MaxPoint.y + 1, 0);
            ptPoly2.Create(profilePolygon.Extents.MinPoint.x - 1, profilePolygon.Extents.MaxPoint.y + 1, 0);
            ptPoly3.Create(profilePolygon.Extents.MinPoint.x - 1, profilePolygon.Extents.MaxPoint.y - dfTopCut, 0);
            ptPoly4.Create(profilePolygon.Extents.MaxPoint.x + 1, profilePolygon.Extents.MaxPoint.y - dfTopCut, 0);
            polyToSubtract1.AppendVertex(ptPoly1);
            polyToSubtract1.AppendVertex(ptPoly2);
            polyToSubtract1.AppendVertex(ptPoly3);
            polyToSubtract1.AppendVertex(ptPoly4);
            // Only the first piece of the subtraction is kept; if nothing comes back the polygon
            // is left as it was.
            IAugPolygonsArray retval = profilePolygon.Subtract(polyToSubtract1, 0);
            if (retval.Count > 0)
            {
                profilePolygon = retval[0];
            }
            // The same band is taken from the rectangle, so both terms of the final difference
            // lose the same depth.
            if (profileFilled.Validity == ePolyValidity.kPolyValid)
            {
                retval = profileFilled.Subtract(polyToSubtract1, 0);
                if (retval.Count > 0)
                {
                    profileFilled = retval[0];
                }
            }
        }
        // Extents are read again here, so the bottom band is measured on the already top-cut
        // polygon. Example: extents y -150..130 and dfBottomCut 30 remove everything below y =
        // -120.
        if (dfBottomCut > 0 && !Utils.Equals(dfBottomCut, 0))
        {
            ptPoly1.Create(profilePolygon.Extents.MinPoint.x - 1, profilePolygon.Extents.MinPoint.y - 1, 0);
            ptPoly2.Create(profilePolygon.Extents.MaxPoint.x + 1, profilePolygon.Extents.MinPoint.y - 1, 0);
            ptPoly3.Create(profilePolygon.Extents.MaxPoint.x + 1, profilePolygon.Extents.MinPoint.y + dfBottomCut, 0);
            ptPoly4.Create(profilePolygon.Extents.MinPoint.x - 1, profilePolygon.Extents.MinPoint.y + dfBottomCut, 0);
            polyToSubtract2.AppendVertex(ptPoly1);
            polyToSubtract2.AppendVertex(ptPoly2);
            polyToSubtract2.AppendVertex(ptPoly3);
            polyToSubtract2.AppendVertex(ptPoly4);
            IAugPolygonsArray retval = profilePolygon.Subtract(polyToSubtract2, 0);
            if (retval.Count > 0)
            {
                profilePolygon = retval[0];
            }

            if (profileFilled.Validity == ePolyValidity.kPolyValid)
            {
                retval = profileFilled.Subtract(polyToSubtract2, 0);
                if (retval.Count > 0)
                {
                    profileFilled = retval[0];
                }
            }
        }

        // Both contours go through the full GetPlasticModulus path, including its fallback, before
        // the rectangle's modulus is subtracted.
        ModuleData data = new(profilePolygon);
        double dfCutWpl = GetPlasticModulus(data);
        ModuleData data1 = new(profileFilled);
        double dfProfileWpl = GetPlasticModulus(data1);

        return dfCutWpl - dfProfileWpl;
    }

    /// <summary>
    /// Builds the outline of a haunch sitting on a rafter and returns its Wpl. Tracing the moves
    /// from the first vertex, the haunch flange runs dHaunchWidth to the left along the top and the
    /// haunch web drops to depth dHaunchHeight. The rafter I-section of dRafterWidth and
    /// dRafterHeight hangs below it, and both webs share the centreline dHaunchWidth/2 left of the
    /// start. Total depth is dHaunchHeight + dRafterHeight, over 20 vertices.
    /// </summary>
    public static double GetSectionPlasticModulus4Haunch(double dRafterFlange, double dRafterWeb, double dRafterHeight, double dRafterWidth, double dHaunchFlange, double dHaunchWeb, double dHaunchHeight, double dHaunchWidth)
    {
        IAugPolygon3d polygon = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
        IVector3d vX = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d vY = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        vX.Create(1, 0, 0);
        vY.Create(0, 1, 0);

        IPoint3d vtx = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IPoint3d vtx2 = (IPoint3d)new DSCGEOMCOMLib.Point3d();

        IVertexInfo vInfo = (IVertexInfo)new DSCGEOMCOMLib.vertexInfo();

        polygon.AppendNewVertex(vtx2, vInfo);
        Utils.movePoint(vtx2, vX, -dHaunchWidth, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, -dHaunchFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, dHaunchWidth / 2.0 - dHaunchWeb / 2.0, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        // Left face of the haunch web, ending on the rafter's top face at depth dHaunchHeight
        // below the start.
        Utils.movePoint(vtx, vY, -(dHaunchHeight - dHaunchFlange), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        // Steps out from the haunch web's left face to the rafter's left flange tip, which lies
        // dRafterWidth/2 left of the shared centreline.
        Utils.movePoint(vtx, vX, -(dRafterWidth / 2.0 - dHaunchWeb / 2.0), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, -dRafterFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, dRafterWidth / 2.0 - dRafterWeb / 2.0, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, -(dRafterHeight - 2 * dRafterFlange), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, -(dRafterWidth / 2.0 - dRafterWeb / 2.0), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, -dRafterFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        // Bottom edge of the rafter, the full dRafterWidth long, at depth dHaunchHeight +
        // dRafterHeight below the start.
        Utils.movePoint(vtx, vX, dRafterWidth, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, dRafterFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, -(dRafterWidth / 2.0 - dRafterWeb / 2.0), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, dRafterHeight - 2 * dRafterFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, dRafterWidth / 2.0 - dRafterWeb / 2.0, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, dRafterFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vX, -(dRafterWidth / 2.0 - dHaunchWeb / 2.0), out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        Utils.movePoint(vtx, vY, dHaunchHeight - dHaunchFlange, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        // The last vertex lands at the start's x, one haunch flange thickness below it; the
        // polygon's closing edge joins the two.
        Utils.movePoint(vtx, vX, dHaunchWidth / 2.0 - dHaunchWeb / 2.0, out vtx);
        polygon.AppendNewVertex(vtx, vInfo);
        polygon.Reinitialize(true);

        return GetPlasticModulus(new ModuleData(polygon));
    }

    /// <summary>
    /// Finds a horizontal line that splits the contour into two equal areas and returns A1*d1 +
    /// A2*d2. Here d1 and d2 are vertical distances from each side's combined centroid to the whole
    /// contour's centroid, not to the final line. Each piece is assigned to a side by whether its
    /// own centroid lies above the whole centroid.
    /// </summary>
    public static double CalculateWplUsingAproxDist(IAugPolygon3d contour)
    {
        double dSectionModulus = 0;
        IVector3d xAxis = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d yAxis = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        xAxis.Create(1, 0, 0);
        yAxis.Create(0, 1, 0);
        double dWidth = Math.Abs(contour.Extents.MinPoint.x - contour.Extents.MaxPoint.x);

        double dCentroidArea = 0;
        IPoint3d ptGravCenterTotal = contour.GetGravityCenter(ref dCentroidArea);

        IPoint3d pt = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        // Sets the starting line at the height of the whole centroid, spanning the extents'
        // midpoint plus and minus half the width plus one unit, so it crosses the full contour.
        // Example: x extents 0..200 give endpoints at x = 201 and x = -1.
        IVector3d toCenter = contour.Extents.MinPoint.Subtract(contour.Extents.MaxPoint);
        toCenter.Multiply(0.5);

        pt.setFrom(contour.Extents.MaxPoint);
        pt.Add(toCenter);

        IPlane pl = (IPlane)new DSCGEOMCOMLib.plane();
        pl.CreateFromPointAndNormal(ptGravCenterTotal, yAxis);
        pt.orthoProject(pl);

        IPoint3d p1 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IPoint3d p2 = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        p1.setFrom(pt);
        p2.setFrom(pt);
        p1.x = p1.x + dWidth / 2 + 1;
        p2.x = p2.x - dWidth / 2 - 1;

        IAugPolyline3d ln = (IAugPolyline3d)new DSCGEOMCOMLib.AugPolyline3d();
        ln.AppendVertex(p1);
        ln.AppendVertex(p2);

        double dArea1 = 0;
        double dArea2 = 0;
        // SeparateByPolyline cuts the contour along the line, and each resulting piece's area
        // comes back through GetGravityCenter.
        IAugPolygonsArray retVal = contour.SeparateByPolyline(ln, 0);
        for (int i = 0; i < retVal.Count; i++)
        {
            double dArea = 0;
            IPoint3d ptCenterLocalPoly = retVal[i].GetGravityCenter(ref dArea);
            // A piece whose centroid sits exactly level with the whole centroid counts toward the
            // lower side.
            if (ptCenterLocalPoly.y > ptGravCenterTotal.y)
            {
                dArea1 += dArea;
            }
            else
            {
                dArea2 += dArea;
            }
        }

        if (!Utils.Equals(dArea1, dArea2))
        {
            int iterationCount = 200;

            // Stops once the side areas differ by less than 0.1, after 200 moves, or when the line
            // no longer meets the contour.
            while (!(Math.Abs(dArea1 - dArea2) < 0.1) && (iterationCount > 0))
            {
                iterationCount--;
                ILine3d line = (ILine3d)new DSCGEOMCOMLib.Line3d();
                line.CreateFromPoints(p1, p2);
                // The sorted crossings are taken in pairs (0,1), (2,3) and so on, each pair a
                // chord through material, and their summed length is the section's width at this
                // level. With an odd count the last crossing is left unpaired.
                IPoint3dArray retPts = contour.IntersectWithCurve((ICurve3d)line);
                Utils.SortPoints(ref retPts, xAxis);

                double sumDist = 0;
                if (retPts.Count == 0)
                {
                    break;
                }
                else if (retPts.Count == 2)
                {
                    sumDist = sumDist + retPts[0].DistanceTo(retPts[1]);
                }
                else
                {
                    for (int i = 0; i < retPts.Count / 2; i++)
                    {
                        sumDist = sumDist + retPts[i * 2].DistanceTo(retPts[i * 2 + 1]);
                    }
                }

                double deltaMove = 0;
                if (dArea1 < dArea2)
                {
                    // Moves the line down by the area surplus divided by the width, which enlarges
                    // the upper side. Example: A1 4000, A2 6000 and width 100 give a target of
                    // 5000 and a step of (6000 - 5000)/100 = 10 downward.
                    deltaMove = (dArea2 - (dArea1 + dArea2) / 2) / sumDist;
                    IPoint3d movingPoint = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    movingPoint.setFrom(p1);
                    movingPoint.y = movingPoint.y - deltaMove;
                    double deltaMove2 = deltaMove;
                    // If the step would carry the line outside the contour's y extents, it is
                    // shrunk to deltaMove/2, /3 and so on until it lands inside. The number of
                    // tries shrinks with the remaining iteration budget, and the last step tried
                    // is used even if it is still outside.
                    for (int i = 2; i < iterationCount; i++)
                    {
                        if (Utils.dblValueBetween(movingPoint.y, contour.Extents.MinPoint.y, contour.Extents.MaxPoint.y))
                        {
                            break;
                        }

                        movingPoint.setFrom(p1);
                        deltaMove2 = deltaMove / i;
                        movingPoint.y = movingPoint.y - deltaMove2;
                    }
                    p1.y = p1.y - deltaMove2;
                    p2.y = p2.y - deltaMove2;
                }
                else
                {
                    // Mirror case: the upper side is larger, so the line moves up by the same
                    // surplus-over-width rule.
                    deltaMove = (dArea1 - (dArea1 + dArea2) / 2) / sumDist;
                    IPoint3d movingPoint = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    movingPoint.setFrom(p1);
                    movingPoint.y += deltaMove;
                    double deltaMove2 = deltaMove;
                    for (int i = 2; i < iterationCount; i++)
                    {
                        if (Utils.dblValueBetween(movingPoint.y, contour.Extents.MinPoint.y, contour.Extents.MaxPoint.y))
                        {
                            break;
                        }

                        movingPoint.setFrom(p1);
                        deltaMove2 = deltaMove / i;
                        movingPoint.y += deltaMove2;
                    }
                    p1.y = p1.y + deltaMove2;
                    p2.y = p2.y + deltaMove2;
                }

                // The contour is split again along the moved line and the side areas are
                // recomputed for the next test.
                ln.Clear();
                ln.AppendVertex(p1);
                ln.AppendVertex(p2);
                dArea1 = 0;
                dArea2 = 0;
                retVal = contour.SeparateByPolyline(ln, 0);
                for (int i = 0; i < retVal.Count; i++)
                {
                    double dArea = 0;
                    IPoint3d ptCenterLocalPoly = retVal[i].GetGravityCenter(ref dArea);
                    if (ptCenterLocalPoly.y > ptGravCenterTotal.y)
                    {
                        dArea1 = dArea1 + dArea;
                    }
                    else
                    {
                        dArea2 = dArea2 + dArea;
                    }
                }
            }
        }

        // A modulus is only produced when the areas match within the loop's 0.1. If the loop
        // stopped on the iteration limit without that match, the result stays 0.
        if (Math.Abs(dArea1 - dArea2) < 0.1)
        {
            // Uses the pieces from the last split, grouped by the same above-or-below rule as the
            // area sums, so dArea1 and dArea2 match these groups.
            IAugPolygonsArray topPolys = (IAugPolygonsArray)new DSCGEOMCOMLib.AugPolygonsArray();
            IAugPolygonsArray bottPolys = (IAugPolygonsArray)new DSCGEOMCOMLib.AugPolygonsArray();
            IPoint3dArray topPTS = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArray();
            IPoint3dArray botPTS = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArray();

            for (int i = 0; i < retVal.Count; i++)
            {
                double dArea = 0;
                IPoint3d ptCenterLocalPoly = retVal[i].GetGravityCenter(ref dArea);
                if (ptCenterLocalPoly.y > ptGravCenterTotal.y)
                {
                    topPolys.Add(retVal[i]);
                    topPTS.Add(ptCenterLocalPoly);
                }
                else
                {
                    bottPolys.Add(retVal[i]);
                    botPTS.Add(ptCenterLocalPoly);
                }
            }

            GetCombinedCenterOfGravity(topPolys, topPTS, out IPoint3d ptCenterTop);

            GetCombinedCenterOfGravity(bottPolys, botPTS, out IPoint3d ptCenterBottom);

            // Projecting onto the vertical plane through the whole centroid removes x offsets, so
            // each DistanceTo is a vertical distance. Example: side centroids at y +60 and -40, a
            // whole centroid at y 0 and areas of 500 each give 500*60 + 500*40 = 50000.
            IPlane plProj = (IPlane)new DSCGEOMCOMLib.plane();
            plProj.CreateFromPointAndNormal(ptGravCenterTotal, xAxis);
            ptCenterTop.orthoProject(plProj);
            ptCenterBottom.orthoProject(plProj);

            dSectionModulus = ptCenterTop.DistanceTo(ptGravCenterTotal) * dArea1 + ptCenterBottom.DistanceTo(ptGravCenterTotal) * dArea2;
        }

        return dSectionModulus;
    }

    /// <summary>
    /// A new polygon set from the contour is turned a quarter turn about Z, so the section's y
    /// direction turns toward x, the direction SplitPolygon slices across. Each piece then becomes
    /// a PolygonData whose centroid is projected onto the plane through the whole centroid, normal
    /// to the rotated X axis.
    /// </summary>
    public static double CalculateWplUsingFormula(ModuleData data)
    {
        double dWpl = 0.0;
        ICS3d cs = (ICS3d)new DSCGEOMCOMLib.CS3d();
        cs.RotateCSAroundZ(Math.PI / 2);
        IAugPolygon3d polygon3d = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
        polygon3d.setFrom(data.contour);
        polygon3d.TransformBy(cs.Matrix3d);

        double dummyProjectedArea = 0.0;
        IPoint3d gravityCenter = polygon3d.GetGravityCenter(ref dummyProjectedArea);

        IPlane projectionPlane = (IPlane)new DSCGEOMCOMLib.plane();
        projectionPlane.CreateFromPointAndNormal(gravityCenter, cs.XAxis);

        List<IAugPolygon3d> polys;
        // The 1e-06 passed here is used as the tolerance when edge heights are evaluated in slabs
        // crossed by more than two edges.
        SplitPolygon(polygon3d, 1e-06, out polys);
        List<PolygonData> infos = [];
        foreach (var poly in polys)
        {
            infos.Add(GetPolygonData(poly, cs.YAxis, projectionPlane));
        }

        // Only "D" and "O" use closed forms built from each piece's Radius, and GetPolygonData
        // sets Radius only for single-vertex pieces. Every other type goes through the strip
        // summation.
        switch (data.sectionType)
        {
            case "D":
                foreach (var info in infos)
                {
                    // For a solid round section, Wpl = d^3/6, with d twice the radius that
                    // GetPolygonData stores.
                    dWpl += Math.Pow(2 * info.Radius, 3) / 6;
                }
                break;
            case "O":
                foreach (var info in infos)
                {
                    // Hollow round: d^3/6*(1-(1-2t/d)^3). Thickness comes from ModuleData and must
                    // be less than half the diameter, or the bracket goes negative.
                    dWpl += Math.Pow(2 * info.Radius, 3) / 6 * (1 - Math.Pow((1 - (2 * data.thickness) / (2 * info.Radius)), 3));
                }
                break;
            default:
                {
                    // Pieces at the same level are combined first, then the strips are summed
                    // about their equal-area axis; the axis distance is discarded.
                    MergePolygonsData(ref infos);
                    DistanceFromDatumLineToNeutralAxis(infos, out dWpl, out double dummyDistFromDatumLine);
                }
                break;
        }

        return dWpl;
    }

    /// <summary>
    /// Strips at the same level are merged into the kept strip they match, adding their widths.
    /// </summary>
    private static void MergePolygonsData(ref List<PolygonData> polyDataList)
    {
        //assumes that polygons has a sorting of vertical axis
        //as a result now polygons will be with only unique shapes
        List<PolygonData> tmpList = [];

        // Each entry is compared with the kept list by projected centroid x through Utils.Equals.
        // A match replaces the kept entry with one holding the summed width and the newer height
        // and centroid; Shape and Radius are not carried over. Unmatched entries are appended in
        // first-appearance order. Example: two pieces 40 wide at one level become a single strip
        // 80 wide.
        for (int i = 0; i < polyDataList.Count; i++)
        {
            bool bAbsent = false;
            for (int j = 0; j < tmpList.Count; j++)
            {
                if (Utils.Equals(polyDataList[i].GravityPoint.x, tmpList[j].GravityPoint.x))
                {
                    bAbsent = true;
                    PolygonData newData = new()
                    {
                        Height = polyDataList[i].Height,
                        Width = polyDataList[i].Width + tmpList[j].Width,
                        GravityPoint = polyDataList[i].GravityPoint
                    };
                    tmpList[j] = newData;
                    break;
                }
            }

            if (!bAbsent)
            {
                tmpList.Add(polyDataList[i]);
            }
        }

        // The ref parameter is reassigned to the new list, and the list object the caller passed
        // in is not modified.
        polyDataList = tmpList;
    }

    /// <summary>
    /// Returns the area-weighted mean of the given centroid points, with each area read from the
    /// polygon at the same index, so both arrays must line up. Offsets are taken from the midpoint
    /// of the points' extents before weighting. Example: areas 2 and 6 at y 0 and 4 give a midpoint
    /// of 2, offsets -2 and 2, and a mean offset of (-4 + 12)/8 = 1, so y = 3.
    /// </summary>
    public static void GetCombinedCenterOfGravity(IAugPolygonsArray polygons, IPoint3dArray ptsCenter, out IPoint3d ptCombined)
    {
        ptCombined = (IPoint3d)new DSCGEOMCOMLib.Point3d();

        int nCount = polygons.Count;
        // With no polygons the point is returned as newly created. With one, the given centroid is
        // copied without using its area.
        if (nCount < 1)
        {
            return;
        }

        if (nCount == 1)
        {
            ptCombined.setFrom(ptsCenter[0]);
            return;
        }

        IVector3d vTmp = (IVector3d)new DSCGEOMCOMLib.Vector3d();

        double dTotalArea = 0;

        IExtents extents = (IExtents)new DSCGEOMCOMLib.Extents();
        extents.ExtendByPoints(ptsCenter);
        IPoint3d pt = (IPoint3d)new DSCGEOMCOMLib.Point3d();
        IVector3d toCenter = extents.MinPoint.Subtract(extents.MaxPoint);
        toCenter.Multiply(0.5);

        pt.setFrom(extents.MaxPoint);
        pt.Add(toCenter);

        for (int i = 0; i < nCount; i++)
        {
            double dArea = polygons[i].Area;

            IVector3d vec = ptsCenter[i].Subtract(pt);

            vTmp.x += dArea * vec.x;
            vTmp.y += dArea * vec.y;
            vTmp.z += dArea * vec.z;

            dTotalArea += dArea;
        }

        ptCombined.x = pt.x + vTmp.x / dTotalArea;
        ptCombined.y = pt.y + vTmp.y / dTotalArea;
        ptCombined.z = pt.z + vTmp.z / dTotalArea;

    }

    /// <summary>
    /// Treats the list as strips stacked downward from a datum at the top of the first, each with
    /// Height, Width and Area, and finds the depth where the area above equals half the total. The
    /// list must hold at least one entry, since index 0 is read first. Example: strips with height
    /// 20, width 100, area 2000 and height 100, width 10, area 1000 reach half the area, 1500, at
    /// 15 into the first strip.
    /// </summary>
    public static void DistanceFromDatumLineToNeutralAxis(List<PolygonData> polyDataInfos, out double dSectionPlasticModulus, out double distFromDatumLine)
    {
        dSectionPlasticModulus = 0.0;
        distFromDatumLine = 0.0;

        // height2Y holds each strip's mid-depth below the datum: 10 and 70 in the example.
        double[] height2Y = new double[polyDataInfos.Count];
        height2Y[0] = polyDataInfos[0].Height / 2;

        for (int i = 1; i < height2Y.Length; i++)
        {
            height2Y[i] = polyDataInfos[i - 1].Height / 2 + height2Y[i - 1] + polyDataInfos[i].Height / 2;
        }

        double[] area = new double[polyDataInfos.Count];

        for (int i = 0; i < area.Length; i++)
        {
            area[i] = polyDataInfos[i].Area;
        }

        // heightUpstairs and areaUpstairs hold each strip's top depth and the area above it: 0 and
        // 20, and 0 and 2000, in the example.
        double[] heightUpstairs = new double[polyDataInfos.Count];
        heightUpstairs[0] = 0.0;

        for (int i = 1; i < heightUpstairs.Length; i++)
        {
            heightUpstairs[i] = heightUpstairs[i - 1] + polyDataInfos[i - 1].Height;
        }

        double[] areaUpstairs = new double[polyDataInfos.Count];
        areaUpstairs[0] = 0.0;

        for (int i = 1; i < areaUpstairs.Length; i++)
        {
            areaUpstairs[i] = areaUpstairs[i - 1] + area[i - 1];
        }

        double totalArea = 0.0;
        for (int i = 0; i < polyDataInfos.Count; i++)
        {
            totalArea += polyDataInfos[i].Area;
        }

        double[] rangeStopForBuildings = new double[polyDataInfos.Count];

        for (int i = 0; i < rangeStopForBuildings.Length; i++)
        {
            // Gives the depth inside strip i at which half the total area would be reached if the
            // axis fell there. It is negative, or beyond the strip's height, when the axis lies
            // elsewhere. Example: (1500 - 0)/100 = 15 for the first strip and (1500 - 2000)/10 =
            // -50 for the second.
            rangeStopForBuildings[i] = (totalArea / 2 - areaUpstairs[i]) / polyDataInfos[i].Width;
        }

        double dDistFromDatumLine = 0;

        double[] distFromDatumLineToNeutralAxis = new double[polyDataInfos.Count];

        for (int i = 0; i < distFromDatumLineToNeutralAxis.Length; i++)
        {
            // A strip holds the axis when the depth is above 0 and below its height, or equal to
            // its height by Utils.Equals; a depth of exactly 0 does not count. Strips without the
            // axis get 0, so the sum below equals the axis depth when one strip qualifies: 15 in
            // the example.
            if (rangeStopForBuildings[i] > 0 && rangeStopForBuildings[i] < polyDataInfos[i].Height || Utils.Equals(rangeStopForBuildings[i], polyDataInfos[i].Height))
            {
                distFromDatumLineToNeutralAxis[i] = heightUpstairs[i] + rangeStopForBuildings[i];
            }
            else
            {
                distFromDatumLineToNeutralAxis[i] = 0;
            }

            dDistFromDatumLine += distFromDatumLineToNeutralAxis[i];
        }

        double[] deviation = new double[polyDataInfos.Count];

        // For strips without the axis, the deviation is the distance from their mid-depth to the
        // axis: 15 - 70 = -55 for the second strip.
        for (int i = 0; i < deviation.Length; i++)
        {
            if (distFromDatumLineToNeutralAxis[i] == 0)
            {
                deviation[i] = dDistFromDatumLine - height2Y[i];
            }
            else
            {
                deviation[i] = double.MaxValue;
            }
        }

        double[] wPlBuildings = new double[polyDataInfos.Count];

        for (int i = 0; i < wPlBuildings.Length; i++)
        {
            // Strips away from the axis contribute area times lever arm, here 55 * 1000 = 55000.
            // The strip holding the axis contributes its two parts about it, w*a^2/2 + w*(h -
            // a)^2/2 = 100*225/2 + 100*25/2 = 12500, for a total of 67500.
            if (distFromDatumLineToNeutralAxis[i] == 0)
            {
                wPlBuildings[i] = Math.Abs(deviation[i]) * area[i];
            }
            else
            {
                wPlBuildings[i] = polyDataInfos[i].Width * Math.Pow(rangeStopForBuildings[i], 2) / 2 + polyDataInfos[i].Width * Math.Pow(polyDataInfos[i].Height - rangeStopForBuildings[i], 2) / 2;
            }

            dSectionPlasticModulus += wPlBuildings[i];
        }

        distFromDatumLine = dDistFromDatumLine;
    }

    /// <summary>
    /// Cuts a contour of straight and arc edges into pieces bounded by vertical lines through every
    /// vertex x, each piece lying between two edges. An invalid polygon gives an empty list, and a
    /// single-vertex polygon is returned as its only piece. Pieces that come out invalid are
    /// dropped at the end.
    /// </summary>
    public static void SplitPolygon(IAugPolygon3d inputPolygon, double tol, out List<IAugPolygon3d> polygons)
    {
        polygons = [];

        if (inputPolygon.Validity != ePolyValidity.kPolyValid)
        {
            return;
        }

        int numVertices = inputPolygon.Vertices.Count;

        if (numVertices == 1)
        {
            polygons.Add(inputPolygon);
            return;
        }

        double angularTol = 0.0000001;
        IVector3d posX = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d posY = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d negX = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d negY = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        posX.Create(1, 0, 0);
        posY.Create(0, 1, 0);
        negX.Create(-1, 0, 0);
        negY.Create(0, -1, 0);
        IPoint3dArray pts = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArray();
        IVertexInfoArray infos = (IVertexInfoArray)new DSCGEOMCOMLib.VertexInfoArray();

        List<Extremes> extremes = [];

        for (int i = 0; i < numVertices; i++)
        {
            pts.Add(inputPolygon.Vertices[i]);
            infos.Add(inputPolygon.VertexInfos[i]);

            // Arc edges get extra vertices at the circle's leftmost, rightmost, lowest and highest
            // points where those lie strictly inside the arc's sweep, sorted by angle from the arc
            // start, so no arc piece turns back in x or y. Each extra vertex takes the arc's own
            // vertex info, so the arc continues through it.
            if (inputPolygon.VertexInfos[i].Type != eVertexInfoType.kStraight)
            {
                extremes.Clear();
                IPoint3d ptCen = inputPolygon.VertexInfos[i].Center;
                IVector3d v1 = inputPolygon.Vertices[i].Subtract(ptCen);
                IVector3d v2 = inputPolygon.Vertices[(i + 1) % numVertices].Subtract(ptCen);
                IVector3d norv = inputPolygon.VertexInfos[i].Normal;
                double angleOfArc = v1.GetAngleWithReference(v2, norv);

                // A zero sweep is treated as a full circle of 2π.
                if (Utils.Equals(angleOfArc, 0))
                {
                    angleOfArc = 2 * Math.PI;
                }
                double dRadius = inputPolygon.VertexInfos[i].Radius;

                double angle1 = v1.GetAngleWithReference(negX, norv);
                // An angle of 0 means the extreme is the arc's start point, and an angle at or
                // past the sweep (within angularTol) lies beyond its end; both are skipped.
                if (!Utils.Equals(angle1, 0) && angle1 + angularTol < angleOfArc)
                {
                    Extremes extremeData;
                    extremeData.dAngle = angle1;
                    Utils.movePoint(ptCen, posX, -dRadius, out extremeData.ptExtreme);
                    extremes.Add(extremeData);
                }

                angle1 = v1.GetAngleWithReference(posX, norv);
                if (!Utils.Equals(angle1, 0) && angle1 + angularTol < angleOfArc)
                {
                    Extremes extremeData;
                    extremeData.dAngle = angle1;
                    Utils.movePoint(ptCen, posX, dRadius, out extremeData.ptExtreme);
                    extremes.Add(extremeData);
                }

                angle1 = v1.GetAngleWithReference(negY, norv);
                if (!Utils.Equals(angle1, 0) && angle1 + angularTol < angleOfArc)
                {
                    Extremes extremeData;
                    extremeData.dAngle = angle1;
                    Utils.movePoint(ptCen, posY, -dRadius, out extremeData.ptExtreme);
                    extremes.Add(extremeData);
                }

                angle1 = v1.GetAngleWithReference(posY, norv);
                if (!Utils.Equals(angle1, 0) && angle1 + angularTol < angleOfArc)
                {
                    Extremes extremeData;
                    extremeData.dAngle = angle1;
                    Utils.movePoint(ptCen, posY, dRadius, out extremeData.ptExtreme);
                    extremes.Add(extremeData);
                }

                extremes.Sort((a, b) => a.dAngle.CompareTo(b.dAngle));
                for (int j = 0; j < extremes.Count; j++)
                {
                    pts.Add(extremes[j].ptExtreme);
                    infos.Add(inputPolygon.VertexInfos[i]);
                }
            }
        }
        // Edges whose ends share an x are vertical and span no slab. Each is marked used at both
        // ends: bUsedNext on its start vertex, and bUsedPrev, carried by bMetVertexOnVertical, on
        // its end vertex, so the sweep never activates it. The check before the loop handles the
        // closing edge from the last vertex back to vertex 0.
        bool bMetVertexOnVertical = false;
        numVertices = pts.Count;
        VertData[] data = new VertData[numVertices];

        if (infos[numVertices - 1].Type == eVertexInfoType.kStraight)
        {
            double x0 = pts[numVertices - 1].x;
            double x1 = pts[0].x;
            if (Utils.Equals(x0, x1))
            {
                bMetVertexOnVertical = true;
            }
        }

        for (int i = 0; i < numVertices; i++)
        {
            VertData iData;
            iData.pt = pts[i];
            iData.nEdgeIndex = i;
            iData.bUsedNext = false;

            if (bMetVertexOnVertical)
            {
                iData.bUsedPrev = true;
                bMetVertexOnVertical = false;
            }
            else
            {
                iData.bUsedPrev = false;
            }

            if (infos[i].Type == eVertexInfoType.kStraight)
            {
                double x0 = pts[i].x;
                double x1 = pts[(i + 1) % numVertices].x;

                if (Utils.Equals(x0, x1))
                {
                    iData.bUsedNext = true;
                    bMetVertexOnVertical = true;
                }
            }

            data[i] = iData;
        }

        // Entries are ordered by VertDataComparer, and the sweep takes consecutive entries with
        // equal x as one stop.
        Array.Sort(data, new VertDataComparer());

        List<Area> areas = [];
        List<int> edges = [];

        // Sweeps over the vertex stops, where edge e runs from vertex e to vertex e + 1. At each
        // vertex an active edge that starts or ends there is removed, and its previous and next
        // edges, if not yet used, are added. Each stop closes the prior slab at its x and opens a
        // new one listing the active edges. Example: the rectangle (0,0),(100,0),(100,50),(0,50)
        // opens one slab at x 0 with edges 0 and 2, which is closed at x 100 where both are
        // removed.
        for (int i = 0; i < numVertices; i++)
        {
            bool bMerge = true;
            Area newArea = default;
            newArea.edgesIndices = [];
            newArea.dStart = data[i].pt.x;

            while (bMerge)
            {
                bMerge = false;
                int edgeNumber = data[i].nEdgeIndex;

                //remove edges that switch on
                for (int j = edges.Count - 1; j > -1; j--)
                {
                    if (edgeNumber == edges[j])
                    {
                        data[i].bUsedNext = true;
                        edges.RemoveAt(j);
                    }
                    else if (edgeNumber == (edges[j] + 1) % numVertices)
                    {
                        data[i].bUsedPrev = true;
                        edges.RemoveAt(j);
                    }
                }

                if (!data[i].bUsedPrev)
                {
                    int index = (edgeNumber + numVertices - 1) % numVertices;
                    data[i].bUsedPrev = true;
                    edges.Add(index);
                }

                if (!data[i].bUsedNext)
                {
                    int index = edgeNumber;
                    data[i].bUsedNext = true;
                    edges.Add(index);
                }

                // Vertices with the same x are folded into the same stop by advancing i, so a slab
                // starts only after all of them are processed.
                if ((i + 1 < numVertices) && Utils.Equals(data[(i + 1) % numVertices].pt.x, data[i].pt.x))
                {
                    bMerge = true;
                    i++;
                }
            }

            if (areas.Count != 0)
            {
                Area oldArea = areas[areas.Count - 1];
                oldArea.dEnd = newArea.dStart;
                areas[^1] = oldArea;
            }


            if (edges.Count != 0)
            {
                for (int j = 0; j < edges.Count; j++)
                {
                    newArea.edgesIndices.Add(edges[j]);
                }
                areas.Add(newArea);
            }
        }

        // Each slab is turned into polygon pieces by GetPolygonsFromArea.
        for (int i = 0; i < areas.Count; i++)
        {
            GetPolygonsFromArea(pts, infos, areas[i], tol, ref polygons);
        }

        Predicate<IAugPolygon3d> removePredicate = delegate (IAugPolygon3d p) { return (p.Validity != ePolyValidity.kPolyValid); };
        polygons.RemoveAll(removePredicate);
    }

    /// <summary>
    /// Builds the pieces of one slab. A slab crossed by exactly two edges becomes one four-vertex
    /// polygon, and a slab with more edges is split into pairs, each handled as a two-edge slab.
    /// Edge lists that are empty, single or odd in length yield nothing.
    /// </summary>
    private static void GetPolygonsFromArea(IPoint3dArray pts, IVertexInfoArray nfo, Area slab, double tol, ref List<IAugPolygon3d> polysArray)
    {
        IVector3d posX = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d posZ = (IVector3d)new DSCGEOMCOMLib.Vector3d();
        IVector3d negZ = (IVector3d)new DSCGEOMCOMLib.Vector3d();

        posX.Create(1, 0, 0);
        posZ.Create(0, 1, 0);
        posZ.Create(0, 0, 1);

        int num_edges = slab.edgesIndices.Count;

        if (num_edges < 2 || num_edges % 2 != 0)
        {
            return;
        }

        if (num_edges == 2)
        {
            IPoint3d[] sectPnts = new IPoint3d[2];
            IPoint3d[] endPnts = new IPoint3d[2];
            IVertexInfo[] infos = new IVertexInfo[2];

            for (int i = 0; i < 2; i++)
            {
                sectPnts[i] = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                endPnts[i] = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                infos[i] = (IVertexInfo)new DSCGEOMCOMLib.vertexInfo();

                int edgeIdx = slab.edgesIndices[i];

                IPoint3d pS = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                IPoint3d pE = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                IVertexInfo nf = (IVertexInfo)new DSCGEOMCOMLib.vertexInfo();

                nf.setFrom(nfo[edgeIdx]);
                pS.setFrom(pts[edgeIdx]);
                pE.setFrom(pts[(edgeIdx + 1) % pts.Count]);

                // Edge ends are ordered left to right, and when an arc is reversed its normal is
                // negated so it still describes the same bend.
                if (pS.x > pE.x)
                {
                    IPoint3d ptTmp = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    ptTmp.setFrom(pS);
                    pS.setFrom(pE);
                    pE.setFrom(ptTmp);
                    if (nf.Type == eVertexInfoType.kArc)
                    {
                        nf.Normal.Multiply(-1);
                    }
                }
                infos[i].setFrom(nf);

                sectPnts[i].x = slab.dStart;
                endPnts[i].x = slab.dEnd;
                // Each edge is sampled at the slab's start and end x, and these four points become
                // the piece's corners.
                sectPnts[i].y = EvaluateYOnEdge(pS, pE, nf, slab.dStart, 1e-06);
                endPnts[i].y = EvaluateYOnEdge(pS, pE, nf, slab.dEnd, 1e-06);
                endPnts[i].z = 0;
                sectPnts[i].z = 0;
            }

            bool bSwitch = false;

            // Edge 0 should be the lower one. The edges are compared by y at the slab start, then
            // at the slab end if they meet there, and the arc normals decide when they meet at
            // both ends. Two straight edges that meet at both ends enclose nothing and give no
            // piece.
            if (Utils.Equals(sectPnts[0].y, sectPnts[1].y))
            {
                if (Utils.Equals(endPnts[0].y, endPnts[1].y))
                {
                    {
                        if (infos[0].Type == eVertexInfoType.kArc)
                        {
                            if (infos[0].Normal.DotProduct(negZ) < 0)
                            {
                                bSwitch = true;
                            }

                        }
                        else if (infos[1].Type == eVertexInfoType.kArc)
                        {
                            if (infos[1].Normal.DotProduct(negZ) > 0)
                            {
                                bSwitch = true;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (endPnts[0].y > endPnts[1].y)
                {
                    bSwitch = true;
                }
            }
            else if (sectPnts[0].y > sectPnts[1].y)
            {
                bSwitch = true;
            }

            if (bSwitch)
            {
                double tmp = sectPnts[0].y;
                sectPnts[0].y = sectPnts[1].y;
                sectPnts[1].y = tmp;

                tmp = endPnts[0].y;
                endPnts[0].y = endPnts[1].y;
                endPnts[1].y = tmp;

                IVertexInfo infoTmp = (IVertexInfo)new DSCGEOMCOMLib.vertexInfo();
                infoTmp.setFrom(infos[0]);
                infos[0].setFrom(infos[1]);
                infos[1].setFrom(infoTmp);
            }

            // The outline runs along the lower edge left to right, up the slab end, back along the
            // upper edge right to left, and down the slab start. The upper edge's info is attached
            // to its right end, with its normal negated because that edge is walked in reverse.
            // The vertical sides carry empty info.
            IVertexInfo empty = (IVertexInfo)new DSCGEOMCOMLib.vertexInfo();
            IAugPolyline3d polyline = (IAugPolyline3d)new DSCGEOMCOMLib.AugPolyline3d();
            polyline.AppendNewVertex(sectPnts[0], infos[0]);
            polyline.AppendNewVertex(endPnts[0], empty);
            infos[1].Normal.Multiply(-1);
            polyline.AppendNewVertex(endPnts[1], infos[1]);
            polyline.AppendNewVertex(sectPnts[1], empty);
            polysArray.Add(polyline.CreatePolygon());
            return;
        }

        // With more than two edges, each is sampled at the slab's mid x and the list is ordered by
        // EdgesDataComparer. Consecutive entries then bound separate pieces; for example, four
        // edges give two pieces, from sorted edges 0-1 and 2-3.
        EdgeHeight[] heights = new EdgeHeight[num_edges];
        int nPtsCount = pts.Count;
        double dmiddle = (slab.dStart + slab.dEnd) / 2;
        for (int i = 0; i < num_edges; i++)
        {
            EdgeHeight data;
            int edgeIndex = slab.edgesIndices[i];
            data.nEdgeIndex = edgeIndex;
            IPoint3d pS = (IPoint3d)new DSCGEOMCOMLib.Point3d();
            pS.setFrom(pts[edgeIndex]);
            IPoint3d pE = pts[(edgeIndex + 1) % nPtsCount];
            IVertexInfo nf = nfo[edgeIndex];
            data.dHeight = EvaluateYOnEdge(pS, pE, nf, dmiddle, tol);
            heights[i] = data;
        }

        Array.Sort(heights, new EdgesDataComparer());

        for (int i = 0; i < num_edges; i++)
        {
            Area arTmp;
            arTmp.edgesIndices = [];
            arTmp.dStart = slab.dStart;
            arTmp.dEnd = slab.dEnd;
            // The loop counter also advances inside the body, so each pass uses up two entries.
            arTmp.edgesIndices.Add(heights[i++].nEdgeIndex);
            arTmp.edgesIndices.Add(heights[i].nEdgeIndex);

            GetPolygonsFromArea(pts, nfo, arTmp, tol, ref polysArray);
        }
    }

    // calculate y at x position
    private static double EvaluateYOnEdge(IPoint3d ptSt, IPoint3d ptEn, IVertexInfo vi, double dXVal, double tol)
    {
        // Straight edge: linear interpolation. Example: an edge from (0,0) to (100,50) gives y 20
        // at x 40.
        if (vi.Type == eVertexInfoType.kStraight)
        {
            double koeff = (ptEn.y - ptSt.y) / (ptEn.x - ptSt.x);
            return ptSt.y + ((dXVal - ptSt.x) * koeff);
        }

        // Arc: y = centre y ± sqrt(r² - dx²), with Abs absorbing small negative values from
        // rounding at the circle's side points and near-zero roots set to 0. A positive normal z
        // picks the lower half; otherwise the upper half is used. Example: r 10 and centre (0,0)
        // give 8 or -8 at x 6.
        IPoint3d ptCenter = vi.Center;
        double dDelta = dXVal - ptCenter.x;
        double dDistInside = Math.Abs(vi.Radius * vi.Radius - dDelta * dDelta);
        double dVal;
        if (Utils.Equals(dDistInside, 0))
        {
            dVal = 0;
        }
        else
        {
            dVal = Math.Sqrt(dDistInside);
        }

        if (vi.Normal.z > 0)
        {
            dVal *= -1;
        }

        return ptCenter.y + dVal;
    }

    /// <summary>
    /// Reduces one piece to what the Wpl formulas need: its centroid projected onto plProj and a
    /// shape, plus a radius for a single-vertex circle or a height and width for four vertices,
    /// with height measured along vSort. Triangles and other vertex counts get no width or height,
    /// which stay 0.
    /// </summary>
    private static PolygonData GetPolygonData(IAugPolygon3d polygon, IVector3d vSort, IPlane plProj)
    {
        PolygonData data = default;

        double dummyData = 0.0;
        IPoint3d gravCenter = polygon.GetGravityCenter(ref dummyData);

        gravCenter.orthoProject(plProj);

        data.GravityPoint = gravCenter;

        IPoint3dArray pts = polygon.Vertices;
        switch (pts.Count)
        {
            case 1:
                data.Shape = GeomShape.kCircle;
                if (polygon.VertexInfos.Count != 0)
                {
                    data.Radius = polygon.VertexInfos[0].Radius;
                }
                break;
            case 3:
                data.Shape = GeomShape.kTriangle;
                break;
            case 4:
                data.Shape = GeomShape.kRectangle;

                IVector3d v1 = pts[0].Subtract(pts[1]);
                IVector3d v2 = pts[1].Subtract(pts[2]);
                // When the first two sides are perpendicular the piece is a rectangle and its
                // sides are read directly, with the side parallel to vSort taken as the height.
                if (v1.IsPerpendicularToTol(v2, 1e-06))
                {
                    if (v1.IsParallelTo(vSort, 1e-06))
                    {
                        data.Height = pts[0].DistanceTo(pts[1]);
                        data.Width = pts[0].DistanceTo(pts[3]);
                    }
                    else
                    {
                        data.Width = pts[0].DistanceTo(pts[1]);
                        data.Height = pts[0].DistanceTo(pts[3]);
                    }
                }
                else
                {
                    // Otherwise, for slanted or arc sides, the height is the extents span along
                    // vSort and the width is area over height, giving a rectangle of equal area.
                    // Example: area 300 over height 20 gives width 15.
                    IPlane lsPlane = (IPlane)new DSCGEOMCOMLib.plane();
                    lsPlane.CreateFromPointAndNormal(polygon.Extents.MinPoint, vSort);
                    IPoint3d pt = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    pt.setFrom(polygon.Extents.MaxPoint);
                    data.Height = lsPlane.get_DistanceTo(pt);
                    data.Width = polygon.Area / data.Height;
                }

                break;
            default:
                break;
        }

        return data;
    }
}
