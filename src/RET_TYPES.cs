// What the host's dialogs return to the engine; only DTM_RET and MEMORIAL_RET have members the engine reads.
using System.Collections.Generic;

namespace AGE
{
   /// <summary>
   /// These have no members, so a caller can tell them apart only by type.
   /// </summary>
   public class SURFACE_RET { }
   public class SMOOTHING_RET { }
   public class ROADS_RET { }
   public class SPACING_RET { }
   public class FURROWS_RET { }
   public class CROP_RET { }
   public class HEADLANDS_RET { }
   public class CONNECT_RET { }
   public class COORDINATES_RET { }
   public class STATISTICS_RET { }
   public class CLASSIFICATION_RET { }
   public class LEGENDA_RET { }
   public class PUBLISH_RET { }
   public class BREAK_RET { }
   public class NUMBERING_RET { }
   public class TURNS_RET { }
   public class TRAMPLING_RET { }
   public class OPTIMIZATION_RET { }
   public class TRIM_RET { }
   public class ADHERE_RET { }
   public class GRID_RET { }
   public class MIDLINES_RET { }
   public class SOBREP_RET { }
   public class MAPGRID_RET { }
   public class AEC_RET { }
   public class VERTICES_RET { }
   public class BUFFER_RET { }
   public class TEMACONT_RET { }
   public class PIVOT_RET { }
   public class OBSTACLES_RET { }
   public class REFUEL_RET { }
   public class PARALLELISM_RET { }
   public class BREAXTEND_RET { }
   public class MANAGER_RET { }
   public class BRUSHES_RET { }
   public class ANIMATION_RET { }
   public class TOOCLOSE_RET { }
   public class CVG2PTS_RET { }
   public class IMAGEORREF_RET { }
   public class ARC2SEG_RET { }
   public class PIVOTLINES_RET { }
   public class FIXLINES_RET { }
   public class OVERLAP_RET { }
   public class SPLIT_RET { }
   public class BEZIER_RET { }
   public class SIMPLIFY_RET { }
   public class LOGISTICS_RET { }

   /// <summary>
   /// No field has an initializer, so a new instance has every flag false and MAXTRI, DVCURVAS,
   /// ARROWSZ, IMESTRAS and RETURN at 0.
   /// </summary>
   public class DTM_RET
   {
      public bool LIMTRI, SELLIM, SHOW_LIM, SHOW_TRI, SHOW_CUR, SHOW_PTS, SHOW_ELE, SHOW_DEC, SHOW_SET, FIXARROWSZ;
      public double MAXTRI, DVCURVAS, ARROWSZ;
      public int IMESTRAS, RETURN;
   }

   /// <summary>
   /// In a new instance RETURN is 0, and DADOS and ORIGEM are null until filled.
   /// </summary>
   public class MEMORIAL_RET
   {
      public int RETURN;
      public List<List<string>> DADOS;
      public List<double> ORIGEM;
   }

   /// <summary>The project's coordinate system, kept in the registry values COO_01 and COO_02.</summary>
   public static class COORDINATES
   {
      /// <summary>
      /// Each AGE_GETKEY call runs once, when COORDINATES is first used, since static initializers
      /// run a single time per type; the fields are not readonly, so code can still replace the
      /// values later.
      /// </summary>
      public static string AE_EPSG_CODE = AGENGINE.AGE_GETKEY("COO_01", "32723");
      public static string AE_EPSG_DESCRIPTION = AGENGINE.AGE_GETKEY("COO_02", "WGS 84 / UTM zone 23S");
   }
}
