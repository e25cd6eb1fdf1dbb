/*
 * Builds parallel guidance passes across field polygons from a reference curve, and the outline of
 * the area those passes cover. AGE_FURROWS first normalizes the curve (closing or simplifying it,
 * and passing open curves through AE_ESTENDE_CURVA). It then works out which side of the curve the
 * reference point lies on and offsets the curve by whole multiples of the pass spacing toward that
 * point. Each offset is clipped against every field after the buffered covered areas are removed.
 * Open curves are offset with AgkOffset, which builds the parallel polyline segment by segment and
 * can round its corners, while closed curves are offset with polygon buffers. AGE_COVER repeats
 * the same normalization and side test and returns the outline of the band from the curve out to
 * the last whole pass.
 */
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Subfunção para algoritmo de percurso
        /// </summary>
        /// <param name="LFIELDS">Lista de polígonos de campo</param>
        /// <param name="LCOBERTURAS">Lista de polígonos de áreas cobertas</param>
        /// <param name="CURVE">Coordenadas do percurso</param>
        /// <param name="PT">Ponto de referência</param>
        /// <param name="SPC">Espaçamento entre faixas</param>
        /// <param name="WITHCROP">Existiu culturas</param>
        /// <param name="QTDCROP">Quantidade de cultura</param>
        /// <param name="SPCCROP">Espaçamento de cultura</param>
        /// <param name="STEPREF">Passo de referência</param>
        /// <param name="ROUND">Arredondamento</param>
        /// <param name="SPCCARR">Espaçamento de área coberta</param>
        /// <param name="ALIGN">Alinhamento</param>
        /// <returns>
        /// Item1 = lista de faixas dos talhões
        /// Item2 = lista de faixas de cultura
        /// Item3 = listas de booleans indicando se é para label
        /// Item4 = Trava de giração
        /// Item5 = Lista de booleans indicando se a faixa está junto a uma área coberta
        /// </returns>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, List<bool>, int, List<bool>) AGE_FURROWS(List<List<Coordinate>> LFIELDS, List<List<Coordinate>> LCOBERTURAS, List<Coordinate> CURVE, Coordinate PT, double SPC, bool WITHCROP, double QTDCROP, double SPCCROP, int STEPREF, bool ROUND, double SPCCARR, int ALIGN)
        {
            // The closed flag is set when the ends meet within 0.0001, and it decides for the rest
            // of the method between line offsets through AgkOffset and polygon buffers.
            var closed = false;

            if (CURVE.Last().Distance(CURVE.First()) < 0.0001)
            {
                // The first point is appended even though the last one already lies within 0.0001
                // of it, so the ring ends exactly on its start.
                CURVE.Add(CURVE.First());

                closed = true;
            }

            //Passo intermodário usando a função AGE_SIMPLIFY_CURVE com 1cm para evitar problemas com auto interseção de vértice
            CURVE = AGE_SIMPLIFY_CURVE(CURVE, 0.01);

            // Only open curves go through AE_ESTENDE_CURVA. A closed curve whose closing point was
            // moved by the simplification gets its first point appended again, because new
            // LinearRing below requires the ring to end on its start.
            if (!closed)
                CURVE = AE_ESTENDE_CURVA(CURVE, 1000, true, true);
            else if (CURVE.Last().Distance(CURVE.First()) > 0.0001)
            {
                CURVE.Add(CURVE.First());
            }

            // LLFAIXAS, LLFAIXASISLABEL and LLFAIXASISIN grow together, one entry per clipped pass
            // piece, so one index addresses the same piece in all three. LFAIXASDIFF holds
            // crop-row pieces and has no companion list.
            var LLFAIXAS = new List<List<Coordinate>>();
            var LFAIXASDIFF = new List<List<Coordinate>>();
            var LLFAIXASISLABEL = new List<bool>();
            var LLFAIXASISIN = new List<bool>();

            //Implementação de uma trava de giração começando com buffer positivo para habilitar a lógica de avaliar se o nó fica a 
            //direita ou a esquerda do percurso multiplicando as distancias SPC e SPCCARR por esta trava
            var TRAVA_GIRACAO = 1;

            var label_faixas = 0;

            // A non-positive label step is raised to 1, which flags every pass for a label and
            // keeps DivRem below from dividing by zero.
            if (STEPREF <= 0)
                STEPREF = 1;

            // Any exception not handled by the inner handlers is shown in a message box, and the
            // lists gathered up to that point are still returned, so a failure can give partial
            // results.
            try
            {
                var curve_ls = AGE_LINESTRING(CURVE);
                var pt_g = new Point(PT);

                // The distance from the reference point to the curve sets how many passes are
                // built.
                var distToNode = curve_ls.Distance(pt_g);

                // The side test offsets the curve by 0.1 to each side and checks which of the two
                // offsets lies nearer the point.
                var curve_ls_buffPos = AGE_LINESTRING(AgkOffset(CURVE, 0.1, ROUND));
                var curve_ls_buffNeg = AGE_LINESTRING(AgkOffset(CURVE, -0.1, ROUND));

                var distB = curve_ls_buffPos.Distance(pt_g);
                var distC = curve_ls_buffNeg.Distance(pt_g);

                Polygon plCross = null;

                // For a closed curve the side test uses the polygon's outward and inward 0.1
                // buffers instead. A positive sign therefore means the point is outside the ring
                // and the passes grow outward, and a negative sign means they grow inward.
                if (closed)
                {
                    plCross = new Polygon(new LinearRing(CURVE.ToArray()));

                    var _buffPos = new LineString(plCross.Buffer(0.1).Coordinates);
                    var _buffNeg = new LineString(plCross.Buffer(-0.1).Coordinates);

                    distB = _buffPos.Distance(pt_g);
                    distC = _buffNeg.Distance(pt_g);
                }

                // The sign becomes -1 when the positive offset is the farther one, meaning the
                // point sits on the negative side. Every later offset distance is multiplied by it
                // so the passes move toward the point.
                TRAVA_GIRACAO = 1;
                if (distB > distC)
                    TRAVA_GIRACAO = -1;

                // Alignment applies only to open curves and is measured against the first field
                // alone.
                if (!closed)
                {
                    var ptspl = new Polygon(new LinearRing(LFIELDS[0].ToArray()));
                    var curve_ls_nodewidth = AGE_LINESTRING(AgkOffset(CURVE, distToNode * TRAVA_GIRACAO, ROUND));

                    var lenToCross = curve_ls.Distance(ptspl);
                    var lenCross = curve_ls_nodewidth.Distance(ptspl);
                    var len = curve_ls.Distance(curve_ls_nodewidth) - (lenToCross + lenCross);

                    var gap = (len - (Math.Truncate(len / SPC) * SPC)) / 2;

                    // ALIGN 1 moves the curve onto the field's near edge, and ALIGN 2 moves it
                    // there plus gap so the leftover width is split between both ends. Both need
                    // lenToCross > 0, and ALIGN 2 also needs lenCross > 0. distToNode is not
                    // recomputed after the shift, so the pass count still comes from the original
                    // distance.
                    if (ALIGN == 1 && lenToCross > 0)
                    {
                        CURVE = AgkOffset(CURVE, lenToCross * TRAVA_GIRACAO, ROUND);
                    }
                    if (ALIGN == 2 && lenToCross > 0 && lenCross > 0)
                    {
                        CURVE = AgkOffset(CURVE, (lenToCross + gap) * TRAVA_GIRACAO, ROUND);
                    }
                }

                //Loop de geração das faixas principais
                if (distToNode >= SPC)
                {
                    // No passes are produced when the point is closer than one spacing to the
                    // curve. Passes run from fs = 0, the curve itself, up to FORTIMES inclusive.
                    // Example: distToNode = 10.5 and SPC = 3 give FORTIMES = 3, with passes at 0,
                    // 3, 6 and 9.
                    var FORTIMES = Convert.ToInt32(Math.Truncate(distToNode / Math.Abs(SPC)));
                    for (var fs = 0; fs <= FORTIMES; fs++)
                    {
                        // _curve starts as the possibly aligned curve. Open curves replace it with
                        // the fs-th offset, while closed curves use it only for fs = 0 and use
                        // buffer boundaries after that.
                        var _curve = CURVE;
                        Geometry _rings = null;

                        if (!closed)
                        {
                            if (fs > 0)
                                _curve = AgkOffset(CURVE, (SPC * fs) * TRAVA_GIRACAO, ROUND);
                        }
                        else
                        {
                            // Each ring of the offset stays a line of its own, as an inward
                            // offset of a concave curve can split into several parts.
                            if (fs > 0)
                                _rings = plCross.Buffer((SPC * fs) * TRAVA_GIRACAO).Boundary;
                        }

                        var is_fs_label = false;

                        // With STEPREF = 5, passes 0, 5, 10 and so on are flagged for labels.
                        // STEPREF is at least 1 here, so this test always runs.
                        if (STEPREF > 0)
                        {
                            int result;
                            Math.DivRem(fs, STEPREF, out result);

                            if (result == 0)
                                is_fs_label = true;
                        }

                        // plCL is the pass to clip: the buffer boundary for closed curves when fs
                        // > 0, otherwise a line through _curve.
                        var plCL = _rings ?? new LineString(_curve.ToArray());

                        // Each field is clipped separately, so a pass crossing several fields
                        // yields separate pieces, added in field order.
                        foreach (var field in LFIELDS)
                        {
                            // Each field starts as its polygon, and every cover that intersects it
                            // is subtracted after being buffered.
                            Geometry plSearchField = new Polygon(new LinearRing(field.ToArray()));
                            var LPLCOVER = new List<Polygon>();

                            foreach (var area in LCOBERTURAS)
                            {
                                var plCover = new Polygon(new LinearRing(area.ToArray()));

                                // An exception here is shown and skips the rest of that
                                // cover's processing, leaving the field unchanged if Difference
                                // failed.
                                try
                                {
                                    if (plCover.Intersects(plSearchField))
                                    {
                                        // Covers within 0.1 of the reference line get a 0.1 margin
                                        // instead of SPCCARR; that line is the one built before
                                        // any alignment shift. Only covers that were actually
                                        // subtracted are recorded in LPLCOVER for the proximity
                                        // test below.
                                        var CURVE_DIST = SPCCARR;
                                        if (plCover.Distance(curve_ls) <= 0.1)
                                            CURVE_DIST = 0.1;
                                        plSearchField = plSearchField.Difference(plCover.Buffer(CURVE_DIST));
                                        LPLCOVER.Add(plCover);
                                    }
                                }
                                catch (Exception err)
                                {
                                    MessageBox.Show(err.Message);
                                }
                            }

                            try
                            {
                                // The intersection can hold several pieces when the pass enters
                                // and leaves the field more than once or is split by the removed
                                // covers.
                                var plIntersect = plSearchField.Intersection(plCL);

                                // The pass at fs = 0 is kept only when it meets the field in
                                // exactly one piece, while later passes keep every piece.
                                if (plIntersect != null)
                                    if (fs != 0 || plIntersect.NumGeometries == 1)
                                        for (var pi = 0; pi < plIntersect.NumGeometries; pi++)
                                        {
                                            var is_dif = false;

                                            foreach (var cover in LPLCOVER)
                                            {
                                                // A piece is flagged as running along a cover only
                                                // when SPCCARR is exactly 0.1 and the piece comes
                                                // within 0.15 of a subtracted cover. With any other
                                                // SPCCARR the flag stays false.
                                                if (SPCCARR == 0.1 && plIntersect
                                                .GetGeometryN(pi).IsWithinDistance(cover, SPCCARR + 0.05))
                                                {
                                                    is_dif = true; break;
                                                }
                                            }

                                            // Each piece's coordinates are copied into a new list,
                                            // and empty pieces are dropped before the three
                                            // parallel lists are appended.
                                            var _dots = new List<Coordinate>();
                                            for (var p2i = 0; p2i < plIntersect.GetGeometryN(pi).Coordinates.Count(); p2i++)
                                            {
                                                _dots.Add(plIntersect.GetGeometryN(pi).Coordinates[p2i]);
                                            }
                                            if (_dots.Count > 0)
                                            {
                                                LLFAIXAS.Add(_dots);
                                                LLFAIXASISLABEL.Add(is_fs_label);
                                                if (is_dif)
                                                    label_faixas += 1;

                                                LLFAIXASISIN.Add(is_dif);
                                            }
                                        }
                            }
                            catch (Exception err)
                            {
                                MessageBox.Show(err.Message);
                            }
                        }


                        //Loop de faixas cultura
                        if (WITHCROP)
                        {
                            // gapToSep is half a crop spacing when QTDCROP is an even whole number
                            // and 0 otherwise, so an odd count puts one row on the pass centre and
                            // an even count straddles it. Example: QTDCROP = 4 and SPCCROP = 0.5
                            // give rows at ±0.25 and ±0.75, and QTDCROP = 3 gives rows at 0 and
                            // ±0.5.
                            var gapToSep = 0.0;
                            if (Math.Truncate(QTDCROP / 2) * 2 == QTDCROP)
                                gapToSep = SPCCROP / 2;

                            var _anyvariation = new List<List<Coordinate>>();

                            if (!closed)
                            {
                                // The centre row is added only for an odd count. An offset under
                                // 0.01 reuses CURVE unshifted.
                                if (Math.Truncate(QTDCROP / 2) * 2 < QTDCROP)
                                {
                                    if ((SPC * fs) - gapToSep < 0.01)
                                        _anyvariation.Add(CURVE);
                                    else
                                        _anyvariation.Add(AgkOffset(CURVE, ((SPC * fs) - gapToSep) * TRAVA_GIRACAO, ROUND));
                                }
                                // Side rows are the pass offset plus or minus the crop offsets,
                                // and the crop offsets are not multiplied by TRAVA_GIRACAO. At fs
                                // = 0 only the rows on the point's side are built, so no crop row
                                // is placed on the far side of the curve.
                                if (TRAVA_GIRACAO > 0 || fs > 0)
                                {
                                    for (var i = 1; i <= Math.Truncate(QTDCROP / 2); i++)
                                        _anyvariation.Add(AgkOffset(CURVE, (SPC * fs) * TRAVA_GIRACAO + (i * SPCCROP - gapToSep), ROUND));
                                }
                                if (TRAVA_GIRACAO < 0 || fs > 0)
                                {
                                    for (var i = 1; i <= Math.Truncate(QTDCROP / 2); i++)
                                        _anyvariation.Add(AgkOffset(CURVE, (SPC * fs) * TRAVA_GIRACAO - (i * SPCCROP - gapToSep), ROUND));
                                }
                            }
                            else
                            {
                                _curve = plCross.Buffer((SPC * fs) * TRAVA_GIRACAO).Coordinates.ToList();

                                if (Math.Truncate(QTDCROP / 2) * 2 < QTDCROP)
                                {
                                    // For closed curves each crop row is a buffer of the polygon.
                                    // LinearComponentExtracter keeps every ring of that buffer as
                                    // its own line, so outer rings and hole rings are not chained
                                    // together.
                                    _anyvariation.AddRange(LinearComponentExtracter.GetLines(plCross.Buffer(((SPC * fs) - gapToSep) * TRAVA_GIRACAO)).Select(l => l.Coordinates.ToList()));
                                }
                                if (TRAVA_GIRACAO > 0 || fs > 0)
                                {
                                    for (var i = 1; i <= Math.Truncate(QTDCROP / 2); i++)
                                        _anyvariation.AddRange(LinearComponentExtracter.GetLines(plCross.Buffer(
                                            (SPC * fs) * TRAVA_GIRACAO + (i * SPCCROP - gapToSep)
                                          )).Select(l => l.Coordinates.ToList()));
                                }
                                if (TRAVA_GIRACAO < 0 || fs > 0)
                                {
                                    for (var i = 1; i <= Math.Truncate(QTDCROP / 2); i++)
                                        _anyvariation.AddRange(LinearComponentExtracter.GetLines(plCross.Buffer(
                                            (SPC * fs) * TRAVA_GIRACAO - (i * SPCCROP - gapToSep)
                                          )).Select(l => l.Coordinates.ToList()));
                                }
                            }

                            // Crop rows are clipped against each field minus covers buffered by
                            // SPCCARR, without the 0.1 margin or the single-piece rule used for
                            // main passes, and every non-empty piece goes to LFAIXASDIFF.
                            foreach (var _curve2 in _anyvariation)
                            {
                                var plCL2 = new LineString(_curve2.ToArray());

                                foreach (var field in LFIELDS)
                                {
                                    Geometry plSearchField = new Polygon(new LinearRing(field.ToArray()));

                                    foreach (var area in LCOBERTURAS)
                                    {
                                        var plCover = new Polygon(new LinearRing(area.ToArray()));

                                        try
                                        {
                                            if (plCover.Intersects(plSearchField))
                                            {
                                                plSearchField = plSearchField.Difference(plCover.Buffer(SPCCARR));
                                            }
                                        }
                                        catch (Exception err)
                                        {
                                            MessageBox.Show(err.Message);
                                        }
                                    }

                                    try
                                    {
                                        var plIntersect = plSearchField.Intersection(plCL2);

                                        if (plIntersect != null)
                                            for (var pi = 0; pi < plIntersect.NumGeometries; pi++)
                                            {
                                                var _dots = new List<Coordinate>();
                                                for (var p2i = 0; p2i < plIntersect.GetGeometryN(pi).Coordinates.Count(); p2i++)
                                                {
                                                    _dots.Add(plIntersect.GetGeometryN(pi).Coordinates[p2i]);
                                                }
                                                if (_dots.Count > 0)
                                                    LFAIXASDIFF.Add(_dots);
                                            }
                                    }
                                    catch (Exception err)
                                    {
                                        MessageBox.Show(err.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception et)
            {
                MessageBox.Show("ERROR " + et.ToString());
            }

            // The side sign is returned with the lists, and it is still 1 if an exception occurred
            // before the side test.
            return (LLFAIXAS, LFAIXASDIFF, LLFAIXASISLABEL, TRAVA_GIRACAO, LLFAIXASISIN);
        }

        /// <summary>
        /// Offsets the polyline by |DIS| to the side given by the sign of DIS. Each segment's
        /// endpoints are pushed perpendicular to it, and offset segments that are not at the full
        /// distance from the line are dropped. The kept segments are joined at their crossings and
        /// short self-crossings are cut out. When ROUND is set, sharp corners are replaced by arcs
        /// of radius |DIS|. The result is empty when fewer than two segments survive.
        /// </summary>
        public static List<Coordinate> AgkOffset(List<Coordinate> LPTS, double DIS, bool ROUND, bool XTEND = true)
        {
            var _result = new List<Coordinate>();

            // A two-point line gets its midpoint inserted, for example (0,0)-(10,0) becomes
            // (0,0),(5,0),(10,0), giving it two segments, since the joining step below needs more
            // than one kept segment.
            if (LPTS.Count == 2)
            {   //Break the straight line
                var mid_node = new Coordinate((LPTS[0].X + LPTS.Last().X) / 2, (LPTS[0].Y + LPTS.Last().Y) / 2);
                LPTS = new List<Coordinate>() { LPTS[0], mid_node, LPTS.Last() };
            }

            // With XTEND set (the default), the points pass through AE_ESTENDE_CURVA2 first, and
            // the distance test below measures against that resulting line.
            if (XTEND)
                LPTS = AE_ESTENDE_CURVA2(LPTS, 1000, true, true);

            var _BUFF_L0CURVE = new List<List<Coordinate>>();
            var LS_LPTS = new LineString(LPTS.ToArray());
            var INVERT = false;
            // ROUNDINVERT keeps the signed distance for the side choices below, while DIS becomes
            // its magnitude.
            var ROUNDINVERT = DIS;
            DIS = Math.Abs(DIS);

            for (var ptsi = 1; ptsi < LPTS.Count; ptsi++)
            {
                var ang = angpts(LPTS[ptsi - 1], LPTS[ptsi]);
                // A positive distance moves the segment's endpoints along ang + π/2, and a
                // negative one along ang − π/2.
                var newpos = PolarPoint(LPTS[ptsi - 1], ang + Math.PI / 2, DIS);
                var newpos2 = PolarPoint(LPTS[ptsi], ang + Math.PI / 2, DIS);

                if (ROUNDINVERT < 0)
                {
                    newpos = PolarPoint(LPTS[ptsi - 1], ang - Math.PI / 2, DIS);
                    newpos2 = PolarPoint(LPTS[ptsi], ang - Math.PI / 2, DIS);
                }

                var segLen = DistPts(newpos, newpos2);

                try
                {
                    INVERT = false;

                    // INVERT marks a segment to keep. A sample point near the middle of the offset
                    // segment, starting at 45% of its length in 0.05 steps, must lie within
                    // 0.00015 of DIS from the whole original line. Offset segments that end up
                    // nearer to some other part of the line, as on the inner side of a tight bend,
                    // fail this test and are left out.
                    for (var isp = 0.45; isp <= 0.55; isp += 0.05)
                    {
                        var _testPoint = new Point(PolarPoint(newpos, ang, segLen * isp));
                        var DistOp = new DistanceOp(LS_LPTS, _testPoint);
                        DistOp.NearestPoints();
                        var MINDIST = DistOp.Distance();

                        if (MINDIST >= DIS - 0.00015 && MINDIST <= DIS + 0.00015)
                        {
                            INVERT = true;
                            break;
                        }
                    }

                    if (INVERT)
                    {
                        _BUFF_L0CURVE.Add(new List<Coordinate>() { newpos, newpos2 });
                    }
                }
                catch
                {
                }
            }

            // With one or no kept segment the result stays empty.
            if (_BUFF_L0CURVE.Count > 1)
            {
                // The joined line starts at the start of the first kept segment.
                _result.Add(_BUFF_L0CURVE[0][0]);

                //Fazer a interssecao dos segmentos nocurvoso do para ajustar o osfset completo
                for (var p1 = 0; p1 < _BUFF_L0CURVE.Count; p1++)
                {
                    for (var p2 = p1 + 1; p2 < _BUFF_L0CURVE.Count; p2++)
                    {
                        // Each segment is joined to the first later segment whose line it crosses
                        // close enough, meaning the crossing is nearer to this segment's end than
                        // that end is to the later segment's start. p1 then jumps to p2, so the
                        // segments in between are dropped and loops are cut out. A crossing with X
                        // equal to 0 counts as no crossing.
                        var interPT = lineIntersect(_BUFF_L0CURVE[p1][0], _BUFF_L0CURVE[p1][1], _BUFF_L0CURVE[p2][0], _BUFF_L0CURVE[p2][1], true);
                        if (interPT.X != 0 && interPT.Distance(_BUFF_L0CURVE[p1][1]) < _BUFF_L0CURVE[p1][1].Distance(_BUFF_L0CURVE[p2][0]))
                        {
                            _result.Add(interPT);
                            p1 = p2 - 1;
                            break;
                        }
                    }
                }

                // The joined line ends at the end of the last kept segment.
                _result.Add(_BUFF_L0CURVE.Last()[1]);

                //Evitar auto interseccao dos vertices
                var _success_result = new List<Coordinate>();
                // For each point with three more after it, segment i→i+1 is tested against
                // i+2→i+3. On a crossing, points i+1 and i+2 are replaced by the crossing point,
                // so p0,p1,p2,p3 becomes p0,X,p3. Otherwise, when p(i) is nearer to p(i+2) than
                // p(i+1) is, p(i+1) is dropped. The last three points are copied unchanged.
                for (var i = 0; i < _result.Count; i++)
                {
                    if (i < _result.Count - 3)
                    {
                        var _newdot = lineIntersect(_result[i], _result[i + 1], _result[i + 2], _result[i + 3], false);
                        if (_newdot.X != 0)
                        {
                            _success_result.Add(_result[i]);
                            _success_result.Add(_newdot);

                            i += 2;
                        }
                        else if (_result[i].Distance(_result[i + 2]) < _result[i + 1].Distance(_result[i + 2]))
                        {
                            _success_result.Add(_result[i]);

                            i += 1;
                        }
                        else
                        {
                            _success_result.Add(_result[i]);
                        }
                    }
                    else
                    {
                        _success_result.Add(_result[i]);
                    }
                }
                _result = _success_result;

                var NEW_LIST_PTS = new List<Coordinate>();
                // Rounding needs at least three points. The first and last points are kept, and
                // each inner point b is examined together with its neighbours a and c.
                if (ROUND == true && _result.Count >= 3)
                {
                    NEW_LIST_PTS = new List<Coordinate>() { _result[0] };
                    for (var i = 2; i < _result.Count; i++)
                    {
                        var _a = _result[i - 2];
                        var _b = _result[i - 1];
                        var _c = _result[i];
                        var _anginc_abc = included_angle(_a, _b, _c);
                        // Only corners whose included angle is below the fixed threshold, just
                        // under π, are rounded; flatter corners keep b as it is.
                        if (_anginc_abc < 3.089232776029963)
                        {
                            // The lines parallel to ab and bc are shifted by |DIS| back toward the
                            // original curve, opposite the offset side, and their crossing
                            // InternPT becomes the arc centre.
                            var _a_angABC = angpts(_a, _b);
                            var _a_angABCRND = _a_angABC - Math.PI / 2;
                            if (ROUNDINVERT < 0) //BACK CURVE ON
                            {
                                _a_angABCRND = _a_angABC + Math.PI / 2;
                            }
                            var _anginc_abc_a = PolarPoint(_a, _a_angABCRND, DIS);
                            var _anginc_abc_b = PolarPoint(_b, _a_angABCRND, DIS);
                            _a_angABC = angpts(_b, _c);
                            _a_angABCRND = _a_angABC - Math.PI / 2;
                            if (ROUNDINVERT < 0)
                            {
                                _a_angABCRND = _a_angABC + Math.PI / 2;
                            }
                            var _anginc_abc_a2 = PolarPoint(_b, _a_angABCRND, DIS);
                            var _anginc_abc_b2 = PolarPoint(_c, _a_angABCRND, DIS);
                            var InternPT = lineIntersect(_anginc_abc_a, _anginc_abc_b, _anginc_abc_a2, _anginc_abc_b2, false);
                            if (InternPT.X != 0)
                            {
                                try
                                {
                                    _a_angABC = angpts(_a, _b);
                                    var _ang1 = _a_angABC + Math.PI / 2;
                                    if (ROUNDINVERT < 0)
                                    {
                                        _ang1 = _a_angABC - Math.PI / 2;
                                    }
                                    _a_angABC = angpts(_b, _c);
                                    var _ang2 = _a_angABC + Math.PI / 2;
                                    if (ROUNDINVERT < 0)
                                    {
                                        //BACK CURVE ON
                                        _ang2 = _a_angABC - Math.PI / 2;
                                    }
                                    var _dist = DistPts(PolarPoint(InternPT, _ang1, DIS), PolarPoint(InternPT, _ang2, DIS));
                                    var _inc_ang_ = included_angle(PolarPoint(InternPT, _ang1, DIS), InternPT, PolarPoint(InternPT, _ang2, DIS));
                                    // _inc_steps is the arc length DIS·angle divided by 1.8,
                                    // truncated, plus one. Example: DIS = 3 and a right angle
                                    // (1.5708) give an arc of 4.71, and 4.71 / 1.8 = 2.62, so
                                    // there are 3 steps of 0.5236 rad and 4 arc points.
                                    var _inc_steps = (Math.Truncate((2 * Math.PI * DIS / 2) * (_inc_ang_ / Math.PI) / 1.8) + 1);
                                    _inc_ang_ = _inc_ang_ / _inc_steps;

                                    // For positive offsets the sweep runs with decreasing angle
                                    // from the perpendicular of ab, and for negative offsets with
                                    // increasing angle.
                                    if (ROUNDINVERT > 0)
                                    {
                                        _inc_ang_ *= -1;
                                    }
                                    var NEW_ROUND_ITENS = new List<Coordinate>();
                                    for (double c_pt = 0; c_pt <= _inc_steps; c_pt++)
                                    {
                                        var new_ang = _ang1 + _inc_ang_ * c_pt;
                                        NEW_ROUND_ITENS.Add(PolarPoint(InternPT, new_ang, DIS));
                                    }

                                    // The arc is reversed when its last point is nearer to the
                                    // previous output point, so the points stay in travel order.
                                    if (NEW_ROUND_ITENS.Last().Distance(NEW_LIST_PTS.Last()) < NEW_ROUND_ITENS.First().Distance(NEW_LIST_PTS.Last()))
                                    {
                                        NEW_ROUND_ITENS.Reverse();
                                    }

                                    NEW_LIST_PTS.AddRange(NEW_ROUND_ITENS);
                                }
                                catch
                                {
                                    // If building the arc throws, or no centre is found, the
                                    // corner point b is kept unchanged.
                                    NEW_LIST_PTS.Add(_b);
                                }
                            }
                            else
                            {
                                NEW_LIST_PTS.Add(_b);
                            }
                        }
                        else
                        {
                            NEW_LIST_PTS.Add(_b);
                        }
                    }
                    // The last point is appended after all corners are handled.
                    NEW_LIST_PTS.Add(_result.Last());

                    _result = NEW_LIST_PTS;
                }
            }

            return _result;
        }

        /// <summary>
        /// Returns the outline of the band from the curve to the last whole pass toward PT. For
        /// open curves this is a ring made of the curve and its offset by trunc(distToNode /
        /// SPC)·SPC. For closed curves it is the coordinates of the polygon buffered by that
        /// distance. If an exception occurs, the list stays empty.
        /// </summary>
        public static List<Coordinate> AGE_COVER(List<Coordinate> CURVE, Coordinate PT, double SPC)
        {
            var closed = false;

            if (CURVE.Last().Distance(CURVE.First()) < 0.0001)
            {
                CURVE.Add(CURVE.First());

                closed = true;
            }

            //Passo intermodário usando a função AGE_SIMPLIFY_CURVE com 1cm para evitar problemas com auto interseção de vértice
            CURVE = AGE_SIMPLIFY_CURVE(CURVE, 0.01);

            if (!closed)
                CURVE = AE_ESTENDE_CURVA(CURVE, 1000, true, true);
            else if (CURVE.Last().Distance(CURVE.First()) > 0.0001)
            {
                CURVE.Add(CURVE.First());
            }

            var _newCurvePoints = new List<Coordinate>();

            if (!closed)
            {
                try
                {
                    var curve_ls = AGE_LINESTRING(CURVE);
                    var pt_g = new Point(PT);

                    var distToNode = curve_ls.Distance(pt_g);

                    var curve_ls_buffPos = AGE_LINESTRING(AgkOffset(CURVE, 0.1, false));
                    var curve_ls_buffNeg = AGE_LINESTRING(AgkOffset(CURVE, -0.1, false));

                    var distB = curve_ls_buffPos.Distance(pt_g);
                    var distC = curve_ls_buffNeg.Distance(pt_g);

                    var TRAVA_GIRACAO = 1;
                    if (distB > distC)
                        TRAVA_GIRACAO = -1;

                    // The ± SPC/2 terms cancel, so fs is the whole-spacing distance with the side
                    // sign. Example: distToNode = 10.5 and SPC = 3 give 9·TRAVA_GIRACAO, the same
                    // distance as the last main pass in AGE_FURROWS.
                    var fs = (Math.Truncate(distToNode / SPC) * SPC + SPC / 2) * TRAVA_GIRACAO - ((SPC / 2) * TRAVA_GIRACAO);

                    var LN1 = SPC / 2 * -TRAVA_GIRACAO + ((SPC / 2) * TRAVA_GIRACAO);

                    var LN1_PTS = AgkOffset(CURVE, fs, false);
                    var LN2_PTS = AgkOffset(CURVE, LN1, false);
                    // LN1 also cancels to 0, and LN2_PTS is then replaced by the curve itself, so
                    // the near side of the band is the unshifted curve.
                    LN2_PTS = CURVE;

                    // The far side is reversed when it runs the same way as the curve, so the
                    // points follow the curve out and return along the offset. The first curve
                    // point is then appended to close the ring.
                    if (CURVE[0].Distance(LN1_PTS[0]) < CURVE[0].Distance(LN1_PTS.Last()))
                    {
                        LN1_PTS.Reverse();
                    }

                    _newCurvePoints.AddRange(LN2_PTS);
                    _newCurvePoints.AddRange(LN1_PTS);
                    _newCurvePoints.Add(LN2_PTS[0]);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                try
                {
                    Geometry pl1 = new Polygon(new LinearRing(CURVE.ToArray()));
                    var curve_ls = new LineString(CURVE.ToArray());
                    var pt_g = new Point(PT);

                    var distToNode = curve_ls.Distance(pt_g);

                    // The side test uses the outward and inward 0.1 buffers of the polygon, as
                    // AGE_FURROWS does for closed curves.
                    var _buffPos = new LineString(pl1.Buffer(0.1).Coordinates);
                    var _buffNeg = new LineString(pl1.Buffer(-0.1).Coordinates);

                    var distB = _buffPos.Distance(pt_g);
                    var distC = _buffNeg.Distance(pt_g);

                    var TRAVA_GIRACAO = 1.0;
                    if (distB > distC)
                        TRAVA_GIRACAO = -1;

                    // The distance is rounded to the middle of a pass band, and SPC/2 is
                    // subtracted again in the buffer, which gives trunc(distToNode / SPC)·SPC with
                    // the side sign. When the point is closer than one spacing, the buffer
                    // distance is 0.
                    distToNode = (Math.Truncate(distToNode / SPC) * SPC) + (SPC / 2);

                    var PL_FAIXA_PRINCIPAL = pl1.Buffer((distToNode * TRAVA_GIRACAO) - ((SPC / 2) * TRAVA_GIRACAO));

                    // The buffer's coordinates are returned as one flat list, so a buffer with
                    // holes or several parts yields all of its rings in that single list.
                    if (PL_FAIXA_PRINCIPAL != null)
                        _newCurvePoints = PL_FAIXA_PRINCIPAL.Coordinates.ToList();
                }
                catch (Exception)
                {

                }
            }

            return _newCurvePoints;
        }
    }
}
