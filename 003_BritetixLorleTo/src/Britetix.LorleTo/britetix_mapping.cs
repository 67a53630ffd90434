/*
 * Lays textures onto the levels of a BaseMapItem grid and blends the borders between them. Each
 * cell keeps a texture id per level and a coefficient array from ObjVertex.GetTXPTexture; TexBase
 * goes to LevelBase and TexBlur to LevelOver with four corner weights. CreateTXPMapBlurs inspects
 * the 3x3 neighbourhood of each TexBase cell, writes edge and corner blurs into neighbours, and
 * re-analyses the neighbours it queued in listMaps. A last pass clears some blurs and fills cells
 * whose four side neighbours all carry the textures.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Britetix.LorleTo.Objects;


namespace Britetix.LorleTo
{

  public class VXMapping
  {
    BaseMapItem[,] mapa;
    byte superTexSize;
    public int TexBase;
    public int TexBlur;
    public byte LevelBase = 0;
    public byte LevelOver;
    /// <summary>
    /// Scratch flags for the last analysed 3x3 block: obA marks TexBase at the base level, obB
    /// marks TexBlur at the over level.
    /// </summary>
    bool[] obA = null, obB = null;
    float[] _txp = null;
    public bool EnableDetectWrite = false;
    public int DetectOverLevel = 0;
    public int DetectOverTexture = 0;
    public int WriteBaseLevel = 0;
    public int WriteBaseTexture = 0;
    public float MinBlur = 0.0f;
    public float MinBorderBlur = 0.2f;
    public float MaxBorderBlur = 0.5f;
    public float MinBorderBlurRange = 0.0f;
    public float MaxBorderBlurRange = 0.0f;
    public VXMapping( BaseMapItem[,] mapa, byte superTexSize )
    {
      this.mapa = mapa;
      this.superTexSize = superTexSize;
      mapx = mapa.GetLength(0);
      mapy = mapa.GetLength(1);

      listMaps = new ArrayList();
      obA = new bool[9];
      obB = new bool[9];
      _txp = new float[8];
    }

    /// <summary>
    /// Rebuilds the coefficients of every level of every cell from its stored texture id and
    /// returns the number of levels written.
    /// </summary>
    public int CreateTXPMap()
    {
      float[] set_txp = null;
      int cnt = 0;

      for( int i = 0; i < mapa.GetLength(0); i ++ )
      {
        for( int j = 0; j < mapa.GetLength(1); j ++ )
        {
          BaseMapItem bmpi = mapa[i,j];
          for( byte k = 0; k < bmpi.GetLevels(); k ++ )
          {
            int tex = bmpi.texs[k];
            set_txp = ObjVertex.GetTXPTexture( tex, superTexSize );
            bmpi.SetTxp(k, set_txp);
            cnt ++;
          }
          mapa[i,j] = bmpi;
        }
      }

      return cnt;
    }


    int dx = 0, dy = 0, ds = 0;
    /// <summary>
    /// Queues a cell once; Contains compares the boxed Points by value, so duplicates are skipped.
    /// </summary>
    void AF_Add_Maps( int x, int y )
    {

      Point p = new Point(x,y);
      if( listMaps.Contains(p) ) return;
      listMaps.Add( p );
      
    }
    /// <summary>
    /// smer is the target's slot in the 3x3 block, slot = (dx+1)*3 + (dy+1): slot 3 is (x, y-1),
    /// slot 2 is (x-1, y+1). Each handled slot picks its four corner weights from MinBlur and the
    /// two border weights; slot 4 leaves the cell untouched.
    /// </summary>
    int ApplyBlur( int x, int y, byte smer )
    {
      float r1, r2, r3, r4;
      r1 = r2 = r3 = r4 = 0f;
      bool isMap = false;
      float maxBorder = this.MaxBorderBlur;
      float minBorder = this.MinBorderBlur;
      float maxMinBorder = this.MinBlur;

      // Jitters a border weight by up to half its range either way: 0.2 with range 0.1 lands
      // between 0.15 and 0.25.
      if( MinBorderBlurRange > 0 ) minBorder += (float)World.MyRnd.NextDouble()*MinBorderBlurRange - MinBorderBlurRange/2;
      if( MaxBorderBlurRange > 0 ) maxBorder += (float)World.MyRnd.NextDouble()*MaxBorderBlurRange - MaxBorderBlurRange/2;

      switch( smer )
      {
        case 0:     // RH_NAVRAT
          r1 = maxMinBorder;
          r2 = maxBorder;
          r3 = maxBorder;
          r4 = maxMinBorder;
          isMap = true;
          break;
        case 2:     // LH_NAVRAT
          r1 = maxMinBorder;
          r2 = maxBorder;
          r3 = maxMinBorder;
          r4 = maxBorder;
          isMap = true;
          break;
        case 6:     // RL_NAVRAT
          r1 = maxBorder;
          r2 = maxMinBorder;
          r3 = maxBorder;
          r4 = maxMinBorder;
          isMap = true;
          break;
        case 8:     // LL_NAVRAT
          r1 = maxBorder;
          r2 = maxMinBorder;
          r3 = maxMinBorder;
          r4 = maxBorder;
          isMap = true;
          break;
        case 1:     // HORNA_HRANA
          r1 = maxMinBorder;
          r2 = maxBorder;
          r3 = minBorder;
          r4 = minBorder;
          isMap = true;
          break;
        case 7:     // DALNA_HRANA
          r1 = maxBorder;
          r2 = maxMinBorder;
          r3 = minBorder;
          r4 = minBorder;
          isMap = true;
          break;
        case 3:     // LEVA_HRANA
          r1 = minBorder;
          r2 = minBorder;
          r3 = maxBorder;
          r4 = maxMinBorder;
          isMap = true;
          break;
        case 5:     // PRAVA_HRANA
          r1 = minBorder;
          r2 = minBorder;
          r3 = maxMinBorder;
          r4 = maxBorder;
          isMap = true;
          break;
      }
      
      if( isMap )
      {
        BaseMapItem bmi = this.GetBMI(x,y);
        // With detection on, a target already holding DetectOverTexture at DetectOverLevel first
        // gets WriteBaseTexture on its base level.
        if( EnableDetectWrite && bmi.texs[DetectOverLevel] == DetectOverTexture )
        {
          ApplyMap( x, y, (byte)WriteBaseLevel, (short)WriteBaseTexture );
        }
        _txp = ObjVertex.GetTXPTexture(TexBlur, superTexSize, r1, r2, r3, r4);
        bmi.SetTxp(LevelOver, _txp);
        bmi.texs[LevelOver] = (short)TexBlur;
      }

      return 0;
    }
    bool ApplyMap( int x, int y )
    {
      BaseMapItem bmi = GetBMI(x,y);
      _txp = ObjVertex.GetTXPTexture(TexBase, superTexSize);
      bmi.SetTxp(LevelBase, _txp);
      bmi.texs[LevelBase] = (short)TexBase;
      return true;
    }
    public bool ApplyMap( int x, int y, byte levelBase, short newTex )
    {
      BaseMapItem bmi = GetBMI(x,y);
      _txp = ObjVertex.GetTXPTexture(newTex, superTexSize);
      bmi.SetTxp(levelBase, _txp);
      bmi.texs[levelBase] = newTex;
      return true;
    }
    /// <summary>
    /// Rebuilds the over level from the base texture with all weights 0 and resets its texture id
    /// to 0.
    /// </summary>
    public void ClearBlur( int x, int y, byte levelBase, byte levelOver )
    {
      BaseMapItem bmi = GetBMI(x,y);
      _txp = ObjVertex.GetTXPTexture(bmi.texs[ levelBase ], superTexSize, 0, 0, 0, 0 );
      bmi.SetTxp(levelOver, _txp);
      bmi.texs[levelOver] = 0;
    }
 
    private void SetApply( int x, int y, int smer )
    {
      dx = x; dy = y; ds = smer;
      ApplyBlur( dx, dy, (byte)ds );
    }

    ArrayList listMaps;
    int mapx, mapy;

    /// <summary>
    /// Queues every neighbour carrying either texture only when analyzeAll is set; the re-analysis
    /// passes false because adding to listMaps while it is being enumerated would throw.
    /// </summary>
    void AnalyzeTXPMapItem( int x, int y, bool analyzeAll )
    {
      BaseMapItem bmi = null;
      int x2 = 0, y2 = 0;

      int p = -1;
      for( int ox = -1; ox < 2; ox ++ )
      {
        for( int oy = -1; oy < 2; oy ++ )
        {
          p++;
          x2 = x + ox;
          y2 = y + oy;

          bmi = this.GetBMI(x2,y2);
          obA[p] = bmi.texs[LevelBase] == TexBase;
          obB[p] = bmi.texs[LevelOver] == TexBlur;

          if( analyzeAll )
            if( obA[p] || obB[p] )
              AF_Add_Maps(x2,y2);
        }
      }

      if( obA[4] )
      {
        if( !obA[3] ) SetApply(x,y-1,3);
        if( !obA[1] ) SetApply(x-1,y,1);
        if( !obA[5] ) SetApply(x,y+1,5);
        if( !obA[7] ) SetApply(x+1,y,7);
      }

      // Corner blurs need both adjacent side cells to hold TexBlur when obB was read, so edges
      // written just above count only when the queued cells are analysed again.
      if( obA[4] )
      {
        if( obB[1] && obB[5] ) SetApply(x-1,y+1,2);
        if( obB[5] && obB[7] ) SetApply(x+1,y+1,8);

        if( obB[1] && obB[3] ) SetApply(x-1,y-1,0);
        if( obB[3] && obB[7] ) SetApply(x+1,y-1,6);
      }
    }
    public BaseMapItem GetBMI(int x, int y)
    {
      VXFces.ToInterval( ref x, 0, mapx-1, mapx );
      VXFces.ToInterval( ref y, 0, mapy-1, mapy );
      return mapa[x,y];
    }
    public bool IsBMIOurTex(int x, int y)
    {
      BaseMapItem bmi = this.GetBMI(x,y);
      return bmi.texs[ LevelBase ] == TexBase || bmi.texs[ LevelOver ] == TexBlur;
    }

    /// <summary>
    /// The levels and textures are stored in the shared fields the helpers read, and remain set
    /// after the call.
    /// </summary>
    public int CreateTXPMapBlurs( byte baseLevel, byte overLevel, int texBase, int texBlur )
    {
      LevelBase = baseLevel; LevelOver = overLevel;
      TexBase = texBase; TexBlur = texBlur;
      int cnt = 0;
      int texs = 0, texd = 0;

      int sizex = mapa.GetLength(0);
      int sizey = mapa.GetLength(1);

      int x, y;
      BaseMapItem bmi;
      for( x = 0; x < sizex; x ++ )
        for( y = 0; y < sizey; y ++ )
        {
          bmi = mapa[x,y];
          texs = bmi.texs[LevelBase];
          texd = bmi.texs[LevelOver];
          if( texs == TexBase )
          {
            listMaps.Clear();
            AnalyzeTXPMapItem(x,y,true);
            foreach( Point p in listMaps )
              AnalyzeTXPMapItem(p.X, p.Y, false);
          }
        }

      int cnt2 = 0;
      int x2, y2;
      BaseMapItem b2;
      for( x2 = 0; x2 < sizex; x2 ++ )
        for( y2 = 0; y2 < sizey; y2 ++ )
        {
          b2 = this.GetBMI(x2,y2);
          if( b2.texs[LevelBase] != 1 && b2.texs[LevelOver] == DetectOverTexture )
          {
            cnt2 ++;
            ClearBlur( x2, y2, LevelBase, LevelOver );
          }
          // A cell of ours whose four side neighbours are also ours lies inside the area and gets
          // the plain base texture.
          if( !this.IsBMIOurTex(x2,y2) ) continue;
          cnt2 = 0;
          if( this.IsBMIOurTex(x2-1,y2) ) cnt2 ++;
          if( this.IsBMIOurTex(x2+1,y2) ) cnt2 ++;
          if( this.IsBMIOurTex(x2,y2-1) ) cnt2 ++;
          if( this.IsBMIOurTex(x2,y2+1) ) cnt2 ++;
          if( cnt2 >= 4 ) ApplyMap( x2, y2 );
        }

      return cnt;
    }

    /// <summary>
    /// Paints a whole round by round block with texBase when more than half its cells already have
    /// it: with round 4 the limit is 8, so 9 of 16 are needed. Rows and columns past the last whole
    /// block are skipped.
    /// </summary>
    public void TXPMapRounding( int round, int texBase )
    {
      int rx = mapx / round;
      int ry = mapy / round;
      int tol = (round*round) / 2;
      int cnt = 0;
      TexBase = texBase;

      for( int ax = 0; ax < rx; ax ++ )
      {
        for( int ay = 0; ay < ry; ay ++ )
        {
          int area = 0;
          int bx = ax * round;
          int by = ay * round;

          for( int x = 0; x < round; x ++ )
          {
            for( int y = 0; y < round; y ++ )
            {
              BaseMapItem bmi = mapa[x+bx, y+by];
              if( bmi.texs[LevelBase] == texBase ) area ++;
            }
          }

          cnt = TexBase;
            
            if( area > tol )
            {
              for( int x = 0; x < round; x ++ )
              {
                for( int y = 0; y < round; y ++ )
                  ApplyMap( x+bx, y+by );
              }
            }
        }
      }
    }
  }
}
