/*
 * Computes an elastic section modulus for a beam at a given point. It cuts the beam's analytical
 * body with a plane through the point, merges the outline pieces into one polygon and moves that
 * polygon into a local frame. Optional top and bottom depths are trimmed off, and for beam-class
 * objects a rectangle built from intersection distances is trimmed the same way. The result is the
 * X moment of inertia divided by the larger distance from the centroid to the top or bottom
 * extent. When the rectangle is valid, its moment is first removed about the net centroid.
 */
using System;
using AstSTEELAUTOMATIONLib;
using DSCGEOMCOMLib;
using IPoint3d = AstSTEELAUTOMATIONLib.IPoint3d;
using IPlane = AstSTEELAUTOMATIONLib.IPlane;
using IAugPolygon3d = AstSTEELAUTOMATIONLib.IAugPolygon3d;
using ePolyValidity = AstSTEELAUTOMATIONLib.ePolyValidity;

namespace JointDesignUtils
{


    public static class ElasticModulus
    {
         public static double GetElasticModulus(IBeam beam, double dfTopCut, double dfBottomCut, IPoint3d ptInt)
         {
            double Wel = 0;

            IPlane plane = new plane();
            // The plane passes through ptInt with the beam's start X axis as its normal, so the
            // cut runs across the member at that point.
            plane.CreateFromPointAndNormal(ptInt, beam.PhysicalCSStart.XAxis);

            IAugPolygonsArray polys = beam.getOuterAugPolygonsAtPlane(eBodyContext.eBODY_CONTEXT_ANALYTICAL,
                                                                      plane, ptInt, 1e-6);
                                       
            IAugPolygon3d augPoly = new AugPolygon3d();

            // The first piece seeds augPoly and any further pieces are added to it in one
            // AddPolygons call; with no pieces augPoly stays a freshly constructed polygon.
            if (polys.Count != 0)
            {
                augPoly.setFrom(polys[0]);
                if (polys.Count > 1)
                {
                    IAugPolygonsArray tmpPolys = new AugPolygonsArray();
                    for (int i = 1; i < polys.Count; i++)
                    {
                        tmpPolys.Add(polys[i]);
                    }

                    augPoly.AddPolygons(tmpPolys);
                }
            }
                     
               // Transforming by the inverse of GetMatProf2WCS maps the section out of world
               // coordinates, so the extents, strips and centroid y values below are all measured
               // in that local frame, where the strips and rectangle are built with z = 0.
               augPoly.TransformBy(beam.GetMatProf2WCS().Inverse);

               IAugPolygon3d polyTempTop = new AugPolygon3d();
               IAugPolygon3d polyTempBot = new AugPolygon3d();

               // polyInner gets vertices only when the beam branch finds four hits on both lines;
               // otherwise it stays empty and every later use is guarded by its Validity check.
               IAugPolygon3d polyInner = new AugPolygon3d();

            // For beam objects only, a rectangle is built from the inner intersection distances
            // along the mid Y and Z axes; its inertia is later taken off the outer
            // section's.
            if(beam.IsKindOf(eClassType.BEAM_CLASS))
            {
                IAstModeler astModeler = beam.getAstModeler(eBodyContext.eBODY_CONTEXT_ASSEMBLED);

                ILine3d ln = new Line3d();
                ILine3d lnZ = new Line3d();

                // Both lines pass through the point on the system line closest to ptInt, one along
                // the mid Y axis and one along the mid Z axis, and are intersected with the
                // assembled modeler rather than the analytical body.
                IPoint3d ptProj = beam.getClosestPointToSystemline(ptInt, true);

                ln.CreateFromVectorAndPoint(ptProj, beam.PhysicalCSMid.YAxis);
                lnZ.CreateFromVectorAndPoint(ptProj, beam.PhysicalCSMid.ZAxis);

                IPoint3dArray ptArrInt = astModeler.intersectWithLine(ln);

                IPoint3dArray ptArrIntZ = astModeler.intersectWithLine(lnZ);

                // Exactly four hits per line are required; after sorting along the line, hits 1
                // and 2 are the inner pair, so Y hits at -100, -90, 90, 100 give xLen = 180.
                if(ptArrInt.Count == 4 && ptArrIntZ.Count == 4)
                {

                
                    Utils.SortPoints(ref ptArrInt, beam.PhysicalCSMid.YAxis);
                    Utils.SortPoints(ref ptArrIntZ, beam.PhysicalCSMid.ZAxis);

                    double xLen = ptArrInt[1].DistanceTo(ptArrInt[2]);
                    double yLen = ptArrIntZ[1].DistanceTo(ptArrIntZ[2]);

                    IPoint3d PtTemp1 = new Point3d();
                    IPoint3d PtTemp2 = new Point3d();
                    IPoint3d PtTemp3 = new Point3d();
                    IPoint3d PtTemp4 = new Point3d();

                    // The rectangle is centred on the origin: xLen 180 and yLen 280 give corners
                    // (-90, 140), (90, 140), (90, -140), (-90, -140).
                    PtTemp1.Create(-xLen / 2.0, yLen / 2.0, 0);
                    PtTemp2.Create(xLen / 2.0, yLen / 2.0, 0);
                    PtTemp3.Create(xLen / 2.0, -yLen / 2.0, 0);
                    PtTemp4.Create(-xLen / 2.0, -yLen / 2.0, 0);

                    polyInner.AppendVertex(PtTemp1);
                    polyInner.AppendVertex(PtTemp2);
                    polyInner.AppendVertex(PtTemp3);
                    polyInner.AppendVertex(PtTemp4);
                }
            }
              

               

            IPoint3d PtStrip1 = new Point3d();

            IPoint3d PtStrip2 = new Point3d();

            IPoint3d PtStrip3 = new Point3d();

            IPoint3d PtStrip4 = new Point3d();


            // A cut runs only when the depth is positive and Utils.Equals does not treat it as
            // equal to zero.
            if (dfTopCut > 0.0 && !(Utils.Equals(dfTopCut, 0.0)))
            {

                // The strip overshoots the section by 1 on both sides and above the top, and
                // reaches dfTopCut below the top extent; with x from -100 to 100, top y 150 and
                // dfTopCut 20, it spans x -101 to 101 and y 130 to 151.
                PtStrip1.Create(augPoly.Extents.MaxPoint.x + 1, augPoly.Extents.MaxPoint.y + 1, 0);

                PtStrip2.Create(augPoly.Extents.MinPoint.x - 1, augPoly.Extents.MaxPoint.y + 1, 0);

                PtStrip3.Create(augPoly.Extents.MinPoint.x - 1, augPoly.Extents.MaxPoint.y - dfTopCut, 0);

                PtStrip4.Create(augPoly.Extents.MaxPoint.x + 1, augPoly.Extents.MaxPoint.y - dfTopCut, 0);

                polyTempTop.AppendVertex(PtStrip1);

                polyTempTop.AppendVertex(PtStrip2);

                polyTempTop.AppendVertex(PtStrip3);

                polyTempTop.AppendVertex(PtStrip4);

                // Only the first piece of the difference is kept, and an empty result leaves
                // augPoly uncut; the rectangle is then trimmed by the same strip.
                IAugPolygonsArray polyArrTrim = augPoly.Subtract(polyTempTop, 0);

                if (polyArrTrim.Count > 0)
                    augPoly = polyArrTrim[0];

                if (polyInner.Validity == ePolyValidity.kPolyValid)
                {
                    polyArrTrim = polyInner.Subtract(polyTempTop, 0);

                    if (polyArrTrim.Count > 0)
                        polyInner = polyArrTrim[0];
                }
            }

            if (dfBottomCut > 0.0 && !(Utils.Equals(dfBottomCut, 0.0)))
            {

                // The bottom strip mirrors the top one and is placed from augPoly's extents after
                // any top trim, from 1 below the bottom up to dfBottomCut above it.
                PtStrip1.Create(augPoly.Extents.MinPoint.x - 1, augPoly.Extents.MinPoint.y - 1, 0);

                PtStrip2.Create(augPoly.Extents.MaxPoint.x + 1, augPoly.Extents.MinPoint.y - 1, 0);

                PtStrip3.Create(augPoly.Extents.MaxPoint.x + 1, augPoly.Extents.MinPoint.y + dfBottomCut, 0);

                PtStrip4.Create(augPoly.Extents.MinPoint.x - 1, augPoly.Extents.MinPoint.y + dfBottomCut, 0);

                polyTempBot.AppendVertex(PtStrip1);

                polyTempBot.AppendVertex(PtStrip2);

                polyTempBot.AppendVertex(PtStrip3);

                polyTempBot.AppendVertex(PtStrip4);

                IAugPolygonsArray polyArrTrim = augPoly.Subtract(polyTempBot, 0);

                if (polyArrTrim.Count > 0)
                    augPoly = polyArrTrim[0];

                if (polyInner.Validity == ePolyValidity.kPolyValid)
                {
                    polyArrTrim = polyInner.Subtract(polyTempBot, 0);

                    if (polyArrTrim.Count > 0)
                        polyInner = polyArrTrim[0];
                }
            }

            augPoly.GetMomentsOfInertia(out double pfIx, out double pfIy, out double pfCXY, out IPoint3d ptCentroid);

            // Taking the larger centroid-to-extent distance makes the farther fibre govern the
            // modulus.
            double yMax = Math.Max(augPoly.Extents.MaxPoint.y - ptCentroid.y, ptCentroid.y - augPoly.Extents.MinPoint.y);

            Wel = pfIx / yMax;

            if(polyInner.Validity == ePolyValidity.kPolyValid)
            {
                polyInner.GetMomentsOfInertia(out double dfIx, out double dfIy, out double dfCXY, out
                                     IPoint3d ptInnerCentroid);

                // The rectangle's inertia is taken off the outer section's about the net centroid,
                // and the net inertia is divided by the outer extreme distance from that centroid.
                double dfAreaOut = augPoly.Area, dfAreaIn = polyInner.Area;
                // Net centroid from first moments: outer area 10000 at y 0 and inner area 4000 at
                // y 10 give dfYc = (0 - 40000) / 6000 ≈ -6.67.
                double dfYc = (dfAreaOut * ptCentroid.y - dfAreaIn * ptInnerCentroid.y) / (dfAreaOut - dfAreaIn);

                yMax = Math.Max(augPoly.Extents.MaxPoint.y - dfYc, dfYc - augPoly.Extents.MinPoint.y);

                // Each moment is shifted to dfYc by adding its area times the squared offset
                // before the inner one is subtracted, and the divisor uses yMax recomputed against
                // dfYc.
                Wel = (pfIx + dfAreaOut * Math.Pow(ptCentroid.y - dfYc, 2) - dfIx - dfAreaIn * Math.Pow(ptInnerCentroid.y - dfYc, 2)) / yMax;
            }
            return Wel;
         }
    }
}
