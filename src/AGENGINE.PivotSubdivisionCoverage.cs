/*
 * Builds planar layouts for field work with NetTopologySuite and, in the last method, DotSpatial:
 * a centre-pivot ring with an optional road cut and its sprinkler lines, strip subdivision of a
 * field toward a target area, island subtraction, Bezier smoothing, simplification to a vertex
 * count and a coverage report. The methods are independent static helpers that share no state.
 * Each one closes its own input rings and repairs polygons with Buffer(0) before overlaying them.
 * Areas compared with targets or reported as totals are divided by 10,000, except in
 * AGE_SUBTRACT_ISLANDS, which returns raw squared units.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Shape;
using System;
using System.Collections.Generic;
using System.Linq;
using Coordinate = NetTopologySuite.Geometries.Coordinate;

namespace AGE {
	public partial class AGENGINE {
		/// <summary>
		/// Returns the layout lines first and the ring outlines second. The ring is the outer disc
		/// minus the inner disc. TYPE picks the layout: "C" gives concentric circles, "L" gives
		/// parallel lines at LANG degrees across the whole outer disc, and "M" gives circles
		/// outside a setback radius INTRAD + LSPC*RECUO plus parallel lines inside it. Any other
		/// TYPE gives an empty first list.
		/// </summary>
		public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_PIVOT(string TYPE, Coordinate CEN, double TOTRAD, double INTRAD, double LSPC, double VSPC, double LANG, bool HASROAD, double RANG, double RWID, int RECUO) {
			List<List<Coordinate>> p_sprinPolys = new List<List<Coordinate>>();
			List<List<Coordinate>> p_otherPolys = new List<List<Coordinate>>();
			// Each circle's first point is appended so that the ring closes, as LinearRing
			// requires.
			List<Coordinate> p_inner = AGE_CIRCLE(CEN, INTRAD, VSPC); p_inner.Add(p_inner.First());
			Polygon p_innerPoly = new Polygon(new LinearRing(p_inner.ToArray()));
			List<Coordinate> p_outter = AGE_CIRCLE(CEN, TOTRAD, VSPC); p_outter.Add(p_outter.First());
			Polygon p_outterPoly = new Polygon(new LinearRing(p_outter.ToArray()));
			Geometry p_sectPoly = p_outterPoly.Difference(p_innerPoly);
			//**separar ilhas
			if (HASROAD) {
				// The road runs from the centre at RANG degrees for TOTRAD + INTRAD, past the
				// outer edge, so its buffer of half RWID cuts all the way through the ring.
				Coordinate p_roadC = PolarPoints(CEN, Math.PI * (RANG / 180), TOTRAD + INTRAD);
				LineString p_road = new LineString(new List<Coordinate> { CEN, p_roadC }.ToArray());
				Geometry p_roadB = p_road.Buffer(RWID / 2);
				if (p_roadB != null && p_sectPoly != null) {
					p_sectPoly = p_sectPoly.Difference(p_roadB);
				}
			}
			if (p_sectPoly != null) {
				for (int i = 0; i < p_sectPoly.NumGeometries; i++) {
					// Each piece's outer ring and each of its holes are separate outlines.
					Polygon p_piece = (Polygon)p_sectPoly.GetGeometryN(i);
					p_otherPolys.Add(p_piece.Shell.Coordinates.ToList<Coordinate>());
					foreach (LinearRing p_hole in p_piece.Holes) {
						p_otherPolys.Add(p_hole.Coordinates.ToList<Coordinate>());
					}
				}
			}
			List<Coordinate> p_outter2 = AGE_CIRCLE(CEN, INTRAD + (LSPC * RECUO), VSPC); p_outter2.Add(p_outter2.First());
			Polygon p_outterPoly2 = new Polygon(new LinearRing(p_outter2.ToArray()));
			if (TYPE == "C") {
				List<List<Coordinate>> p_inter = new List<List<Coordinate>>();
				// Example: INTRAD 10, LSPC 20 and TOTRAD 100 give radii 30, 50, 70 and 90. These
				// circles are left unclosed, unlike the ring outlines.
				for (double i = INTRAD + LSPC; i < TOTRAD; i += LSPC) {
					p_inter.Add(AGE_CIRCLE(CEN, i, VSPC));
				}
				p_sprinPolys.AddRange(p_inter);
			}
			if (TYPE == "L") {
				List<List<Coordinate>> p_inter = new List<List<Coordinate>>();
				double startR = 0;
				int r = -1;
				// Two passes offset the lines to either side of the centre. The first (r = 1, a
				// quarter turn from LANG) starts at offset 0. The second (r = -1) starts at LSPC
				// so the centre line is not added twice.
				for (int ws = 0; ws <= 1; ws++) {
					r *= -1;
					for (double sd = startR; sd < TOTRAD; sd += LSPC) {
						Coordinate p_lIniC = PolarPoints(CEN, (LANG / 180 * Math.PI) + (r * Math.PI / 2), sd);
						// Each line reaches TOTRAD either way from its offset point, which is long
						// enough to span the disc. It is built through AGE_MILTIVERTEX_LINE at
						// spacing VSPC and then clipped. A clip can yield several parts, and each
						// part is kept as its own list.
						Coordinate p_l1C = PolarPoints(p_lIniC, (LANG / 180 * Math.PI), TOTRAD);
						Coordinate p_l2C = PolarPoints(p_lIniC, (LANG / 180 * Math.PI) + (Math.PI), TOTRAD);
						Geometry p_line = new LineString(AGE_MILTIVERTEX_LINE(p_l1C, p_l2C, VSPC).ToArray()).Intersection(p_outterPoly);
						if (p_line != null) {
							for (int i = 0; i < p_line.NumGeometries; i++) {
								p_inter.Add(p_line.GetGeometryN(i).Coordinates.ToList<Coordinate>());
							}
						}
					}
					startR = LSPC;
				}
				p_sprinPolys.AddRange(p_inter);
			}
			if (TYPE == "M") {
				List<List<Coordinate>> p_inter = new List<List<Coordinate>>();
				//sapta po fora
				for (double i = INTRAD + (LSPC * RECUO) + LSPC; i < TOTRAD; i += LSPC) {
					p_inter.Add(AGE_CIRCLE(CEN, i, VSPC));
				}
				//sapata por dentro
				int r = -1;
				double startR = 0;
				for (int ws = 0; ws <= 1; ws++) {
					r *= -1;
					// Lines stop at the setback radius and are clipped to the setback disc
					// p_outterPoly2, so they fill only the area inside the circles.
					for (double sd = startR; sd < INTRAD + LSPC * RECUO; sd += LSPC) {
						Coordinate p_lIniC = PolarPoints(CEN, (LANG / 180 * Math.PI) + (r * Math.PI / 2), sd);
						Coordinate p_l1C = PolarPoints(p_lIniC, (LANG / 180 * Math.PI), TOTRAD);
						Coordinate p_l2C = PolarPoints(p_lIniC, (LANG / 180 * Math.PI) + (Math.PI), TOTRAD);
						Geometry p_line = new LineString(AGE_MILTIVERTEX_LINE(p_l1C, p_l2C, VSPC).ToArray()).Intersection(p_outterPoly2);
						if (p_line != null) {
							for (int i = 0; i < p_line.NumGeometries; i++) {
								p_inter.Add(p_line.GetGeometryN(i).Coordinates.ToList<Coordinate>());
							}
						}
					}
					startR = LSPC;
				}
				p_sprinPolys.AddRange(p_inter);
			}
			return (p_sprinPolys, p_otherPolys);
		}

		/// <summary>
		/// Cuts strips of about TGTAREA from the field, sweeping outward from a direction line
		/// placed outside it. Returns each strip's coordinates, followed by the leftover pieces
		/// once the remainder is no larger than TGTAREA. BND is closed in place.
		/// </summary>
		public static List<List<Coordinate>> AGE_SUBDIVIDE_FIELD(List<Coordinate> BND, Coordinate P1DIR, Coordinate P2DIR, double TGTAREA, bool HASROAD, double ROADW) {
			List<List<Coordinate>> LPOL = new List<List<Coordinate>>();
			// REPOSICIONA OS PONTOS EXTERNOS
			double P1P2Ang = angpts(P2DIR, P1DIR);
			// Each end is pushed 1,000,000 units along the angle angpts gives for the pair, so the
			// line extends far past the field.
			P1DIR = PolarPoints(P1DIR, P1P2Ang, 1000000);
			P1P2Ang = angpts(P1DIR, P2DIR);
			P2DIR = PolarPoints(P2DIR, P1P2Ang, 1000000);
			if (BND.Last().Distance(BND.First()) > 0.01)
				BND.Add(BND.First());
			Polygon POL = new Polygon(new LinearRing(BND.ToArray()));
			LineString DIR = new LineString(new List<Coordinate> { P1DIR, P2DIR }.ToArray());
			double XD = DIR.Distance(POL);
			// While the line touches or crosses the field, P1DIR moves 1000 units sideways, so
			// that the field ends up wholly on one side of the line.
			while (XD == 0) {
				P1DIR = PolarPoint(P1DIR, P1P2Ang + (Math.PI / 2), 1000);
				DIR = new LineString(new List<Coordinate> { P1DIR, P2DIR }.ToArray());
				XD = DIR.Distance(POL);
			}
			// Buffer(0) turns the ring into a valid polygonal geometry, which later differences
			// keep shrinking.
			Geometry F = POL.Buffer(0);
			// STEP is the coarse growth of the band width. Example: an area of 1,000,000 and a
			// TGTAREA of 10 give sqrt 1000 × 0.025 = 25, divided by 100/10 = 10, so STEP is 2.5.
			double STEP = Math.Sqrt(F.Area) * 0.025 / ((F.Area / 10000) / TGTAREA);
			double N = STEP;
			// TARGE marks that the band last overshot the target. PRETARGE marks that it then fell
			// back under the target, so the next overshoot is accepted as the crossing point.
			bool TARGE = false;
			bool PRETARGE = false;
			while (true) {
				if (F == null)
					return LPOL;
				if (!(F.Area / 10000 > TGTAREA))
					break;
				// The band around the line reaches N beyond the field's nearest point. Because it
				// also covers every earlier band, its intersection with the shrinking field is
				// just the new strip.
				Geometry BUF = DIR.Buffer(XD + N);
				// If the band misses what remains of the field, the method returns without adding
				// that remainder.
				if (BUF == null || !BUF.Intersects(F))
					return LPOL;
				Geometry INT = BUF.Intersection(F);
				if (INT == null)
					return LPOL;
				if ((INT.Area/10000) > TGTAREA) {
					TARGE = true;
					// A piece is accepted when it is within 0.0001 of the target, or right after
					// the search stepped back under it. The search therefore lands within
					// STEP/1000 of the crossing.
					if ((Math.Abs((INT.Area / 10000) - TGTAREA) < 0.0001) | (PRETARGE)) {
						TARGE = false;
						PRETARGE = false;
						// The road is a ROADW-wide strip along the band's outline, made by closing
						// the band's coordinates into a line and buffering it by half ROADW.
						List<Coordinate> A = BUF.Coordinates.ToList<Coordinate>();
						if (A.First().Distance(A.Last()) > 0.01) {
							A.Add(A[0]);
						}
						LineString AA = new LineString(A.ToArray());
						Geometry BUF2 = AA.Buffer(ROADW / 2);
						if (HASROAD) {
							INT = INT.Difference(BUF2);
						}
						// Each accepted piece is stored, and the band (plus the road when HASROAD
						// is set) is removed from the field. N then advances by STEP, plus half
						// ROADW when there is a road, once per piece.
						for (int r = 0; r < INT.NumGeometries; r++) {
							LPOL.Add(INT.GetGeometryN(r).Coordinates.ToList<Coordinate>());
							F = F.Difference(BUF);
							if (HASROAD) {
								F = F.Difference(BUF2);
								N = N + STEP + (ROADW / 2);
							}
							else {
								N = N + STEP;
							}
						}
					}
					else {
						// The band overshot but is not settled yet, so it shrinks in steps of
						// STEP/1000 until it falls under the target.
						N = N - (STEP / 1000);
					}
				}
				else {
					// Under target after an overshoot, the band steps up finely and PRETARGE is
					// flagged. Otherwise it keeps growing by whole STEPs.
					if (TARGE) {
						PRETARGE = true;
						N = N + (STEP / 1000);
					}
					else {
						N = N + STEP;
					}
				}
			}
			// The remainder, no larger than TGTAREA, is returned as its own pieces.
			for (int r = 0; r < F.NumGeometries; r++) {
				LPOL.Add(F.GetGeometryN(r).Coordinates.ToList<Coordinate>());
			}
			return LPOL;
		}

		/// <summary>
		/// Returns the field area left after every island is cut out, and the area removed, both in
		/// the coordinates' squared units. The boundary and island lists are closed in place when
		/// their ends are more than 0.1 apart. If the difference yields null, the full area and
		/// zero are returned.
		/// </summary>
		public static (double, double) AGE_SUBTRACT_ISLANDS(List<Coordinate> BND, List<List<Coordinate>> LISL) {
			double TOTAREA = 0;
			double INNAREA = 0;
			if (BND.Last().Distance(BND.First()) > 0.1)
				BND.Add(BND[0]);
			Polygon FIELDPOL = new Polygon(new LinearRing(BND.ToArray()));
			Geometry FIELD = FIELDPOL.Buffer(0);
			double AREA = FIELD.Area;
			TOTAREA = AREA;
			foreach (List<Coordinate> ISL in LISL) {
				if (ISL.Last().Distance(ISL.First()) > 0.1)
					ISL.Add(ISL[0]);
				Polygon L = new Polygon(new LinearRing(ISL.ToArray()));
				Geometry ISLAND = L.Buffer(0);
				FIELD = FIELD.Difference(ISLAND);
			}
			if (FIELD != null) {
				TOTAREA = FIELD.Area;
				INNAREA = AREA - TOTAREA;
			}
			return (TOTAREA, INNAREA);
		}

		/// <summary>
		/// Fits a cubic Bezier curve through the vertices with curvedness ALPHA. A two-point input
		/// gets its midpoint inserted first so the curve has three vertices. A null curve leaves
		/// the result empty.
		/// </summary>
		public static List<Coordinate> AGE_BEZIER_CURVE(List<Coordinate> COORDS, double ALPHA, bool CONTROLSPC, double VTXSPC) {
			List<Coordinate> OUTPUT = new List<Coordinate>();
			if (COORDS.Count == 2) {
				Coordinate MID = new Coordinate((COORDS[0].X + COORDS[1].X) / 2, (COORDS[0].Y + COORDS[1].Y) / 2);
				COORDS = new List<Coordinate> { COORDS[0], MID, COORDS[1] };
			}
			Geometry geom = CubicBezierCurve.Create(new LineString(COORDS.ToArray()), ALPHA);
			if (geom != null) {
				OUTPUT = geom.Coordinates.ToList<Coordinate>();
			}
			if (CONTROLSPC) {
				LineString lineTEMP = new LineString(OUTPUT.ToArray());
				if (lineTEMP.Length > VTXSPC) {
					// With CONTROLSPC set, the vertex count is rounded up to a multiple of 4 and
					// the spacing is recomputed. For example, length 103 and VTXSPC 10 give 10,
					// raised to 12, for a spacing of about 8.58 that goes to AGK_CURVE_SAMPLE.
					int PTNUM = Convert.ToInt32(Math.Truncate(lineTEMP.Length / VTXSPC));
					int remainder;
					Math.DivRem(PTNUM, 4, out remainder);
					if (remainder > 0) {
						PTNUM = PTNUM + (4 - remainder);
					}
					VTXSPC = lineTEMP.Length / PTNUM;
					OUTPUT = AGK_CURVE_SAMPLE(OUTPUT, VTXSPC);
				}
			}
			return OUTPUT;
		}

		/// <summary>
		/// Raises the tolerance by 0.01, starting from 0.01, and simplifies the original each time
		/// until the result has at most TGTVERTS vertices. After 1000 tries the last result is
		/// returned even if it is larger.
		/// </summary>
		public static List<Coordinate> AGE_SIMPLIFY_TONUM(List<Coordinate> COORDS, int TGTVERTS) {
			List<Coordinate> SIMPLY = COORDS;
			double varDESP = 0.01;
			for (int i = 0; i < 1000; i++) {
				SIMPLY = AGE_SIMPLIFY_CURVE(COORDS, varDESP);
				if (SIMPLY.Count <= TGTVERTS)
					break;
				varDESP += 0.01;
			}
			return SIMPLY;
		}

		/// <summary>
		/// Compares coverage polygons with field boundaries and returns, in order: the covered
		/// field pieces and their area, the pairwise overlaps inside the field and their area, the
		/// uncovered field and its area, and the coverage outside the field and its area. Areas are
		/// divided by 10,000, and rings that fail to build are skipped.
		/// </summary>
		public static (List<List<DotSpatial.Topology.Coordinate>>, double, List<List<DotSpatial.Topology.Coordinate>>, double, List<List<DotSpatial.Topology.Coordinate>>, double, List<List<DotSpatial.Topology.Coordinate>>, double) AGE_COVEREDAREA(List<List<DotSpatial.Topology.Coordinate>> LBND, List<List<DotSpatial.Topology.Coordinate>> LCVG) {
			DotSpatial.Data.FeatureSet covICOST = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
			DotSpatial.Data.FeatureSet covECOST = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
			DotSpatial.Data.FeatureSet covOC = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
			DotSpatial.Data.FeatureSet covOLA = new DotSpatial.Data.FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
			List<List<DotSpatial.Topology.Coordinate>> COL = new List<List<DotSpatial.Topology.Coordinate>>();
			double AOL = 0;
			List<List<DotSpatial.Topology.Coordinate>> CICOST = new List<List<DotSpatial.Topology.Coordinate>>();
			double AICOST = 0;
			List<List<DotSpatial.Topology.Coordinate>> CEO = new List<List<DotSpatial.Topology.Coordinate>>();
			double AEO = 0;
			List<List<DotSpatial.Topology.Coordinate>> CECOST = new List<List<DotSpatial.Topology.Coordinate>>();
			double AECOST = 0;

			List<DotSpatial.Topology.Polygon> TPOLS = new List<DotSpatial.Topology.Polygon>();
			for (int j = 0; j < LBND.Count; j++) {
				try {
					DotSpatial.Topology.Polygon POL = new DotSpatial.Topology.Polygon(new DotSpatial.Topology.LinearRing(LBND[j].ToArray()));
					TPOLS.Add(POL);
				}
				catch {
					continue;
				}
			}
			DotSpatial.Topology.MultiPolygon FIELD = new DotSpatial.Topology.MultiPolygon(TPOLS.ToArray());
			List<DotSpatial.Topology.Polygon> CPOLS = new List<DotSpatial.Topology.Polygon>();
			List<DotSpatial.Topology.IGeometry> fieldIcoverage = new List<DotSpatial.Topology.IGeometry>();
			List<DotSpatial.Topology.IGeometry> fieldEcoverage = new List<DotSpatial.Topology.IGeometry>();
			for (int i = 0; i < LCVG.Count; i++) {
				try {
					DotSpatial.Topology.Polygon POL = new DotSpatial.Topology.Polygon(new DotSpatial.Topology.LinearRing(LCVG[i].ToArray()));
					CPOLS.Add(POL);
					if (POL.Overlaps(FIELD.Buffer(0))) {
						DotSpatial.Topology.IGeometry TMP = POL.Intersection(FIELD.Buffer(0));
						if (TMP != null) {
							for (int j = 0; j < TMP.NumGeometries; j++) {
								fieldIcoverage.Add(TMP.GetGeometryN(j));
							}
						}
						TMP = POL.Difference(FIELD.Buffer(0));
						if (TMP != null) {
							for (int j = 0; j < TMP.NumGeometries; j++) {
								fieldEcoverage.Add(TMP.GetGeometryN(j));
							}
						}
					}
				}
				catch {
					continue;
				}
			}
			for (int i = 0; i < CPOLS.Count; i++) {
				for (int j = i + 1; j < CPOLS.Count; j++) {
					// Each pair that overlaps or nests adds its shared part, clipped to the field.
					// A spot under three polygons is counted once per pair, so three times.
					if (CPOLS[i].Overlaps(CPOLS[j]) || CPOLS[i].Contains(CPOLS[j]) || CPOLS[j].Contains(CPOLS[i])) {
						try {
							DotSpatial.Topology.IGeometry OVERLAP = (((DotSpatial.Topology.IOverlay)CPOLS[i].Intersection(CPOLS[j]))).Intersection(FIELD.Buffer(0));
							if (OVERLAP != null) {
								AOL += (OVERLAP.Area / 10000);
								for (int t = 0; t < OVERLAP.NumGeometries; t++) {
									covOLA.AddFeature(OVERLAP.GetBasicGeometryN(t));
									COL.Add(OVERLAP.GetGeometryN(t).Coordinates.ToList());
								}
							}
						}
						catch {
							continue;
						}
					}
				}
			}
			// Buffer(0) on the multipolygon merges the coverage polygons into one union, so the
			// totals below count shared ground once.
			DotSpatial.Topology.IGeometry FIELDFULLCOVERAGED = new DotSpatial.Topology.MultiPolygon(CPOLS.ToArray()).Buffer(0);
			DotSpatial.Topology.IGeometry FIELDICOVERAGED = ((DotSpatial.Topology.IOverlay)FIELDFULLCOVERAGED).Intersection(FIELD.Buffer(0));
			AICOST += (FIELDICOVERAGED.Area / 10000);
			for (int i = 0; i < FIELDICOVERAGED.NumGeometries; i++) {
				covICOST.AddFeature(FIELDICOVERAGED.GetBasicGeometryN(i));
				CICOST.Add(FIELDICOVERAGED.GetGeometryN(i).Coordinates.ToList());
			}
			DotSpatial.Topology.IGeometry FIELDECOVERAGED = ((DotSpatial.Topology.IOverlay)FIELDFULLCOVERAGED).Difference(FIELD.Buffer(0));
			AECOST += (FIELDECOVERAGED.Area / 10000);
			for (int i = 0; i < FIELDECOVERAGED.NumGeometries; i++) {
				covECOST.AddFeature(FIELDECOVERAGED.GetBasicGeometryN(i));
				CECOST.Add(FIELDECOVERAGED.GetGeometryN(i).Coordinates.ToList());
			}
			// The field minus the union is the ground that no coverage polygon reaches.
			DotSpatial.Topology.IGeometry FIELDE = (((DotSpatial.Topology.IOverlay)FIELD.Buffer(0)).Difference(FIELDFULLCOVERAGED));
			AEO += FIELDE.Area / 10000;
			for (int i = 0; i < FIELDE.NumGeometries; i++) {
				covOC.AddFeature(FIELDE.GetBasicGeometryN(i));
				CEO.Add(FIELDE.GetGeometryN(i).Coordinates.ToList());
			}
			// The four feature sets are also written out as shapefiles, overwriting any existing
			// files.
			covICOST.SaveAs(@"c:\geolab\agrocad\data\Aplicada.shp", true);
			covOC.SaveAs(@"c:\geolab\agrocad\data\Não Aplicada.shp", true);
			covOLA.SaveAs(@"c:\geolab\agrocad\data\Sobreposta.shp", true);
			covECOST.SaveAs(@"c:\geolab\agrocad\data\Externa.shp", true);
			return (CICOST, AICOST, COL, AOL, CEO, AEO, CECOST, AECOST);
		}
	}
}
