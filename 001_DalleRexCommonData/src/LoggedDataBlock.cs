using System;
using System.Collections;

namespace DalleRex.CommonData
{
  /// <summary>
  /// Summary description for LoggedDataBlock.
  /// </summary>
  public partial class LoggedDataBlock
  {
    #region Member Variables
    protected LoggingFunction m_objOwnerLoggingFunction;
    /// <summary>
    /// List of readings in the block
    /// </summary>
    public ArrayList DataReadings = new ArrayList();
    public bool[] m_bFilled = new bool[0];
    public bool m_bHasGaps;
    public bool m_bHasValues;
    public DateTime DataStart = new DateTime(0);
    #endregion Member Variables

    #region Constructors
    protected LoggedDataBlock()
    {
    }

    /// <summary>
    /// Creates a block owned by the given logging function
    /// </summary>
    /// <param name="objOwnerLoggingFunction"></param>
    public LoggedDataBlock(LoggingFunction objOwnerLoggingFunction)
    {
      m_objOwnerLoggingFunction = objOwnerLoggingFunction;
    }
    #endregion Constructors

    #region Functions
    /// <summary>
    /// Returns a string containign the start and finish times for the block
    /// </summary>
    public override string ToString()
    {
      return GetType().Name + "{"+DataStart.ToString()+" - "+ DataFinish.ToString() +" }";
    }
    
    /// <summary>
    /// indexer for the block of data
    /// </summary>
    public double this[int index]
    {
      // Readings are stored unboxed as doubles, so only doubles may be added to DataReadings or
      // this cast throws.
      get{return (double)DataReadings[index];}
    }

    /// <summary>
    /// Make a copy of the a date block
    /// </summary>
    /// <returns></returns>
    public LoggedDataBlock Clone(LoggingFunction objOwnerLoggingFunction)
    {
      // The protected constructor is used so the owner can be set directly from the argument,
      // which may differ from this block's owner.
      LoggedDataBlock objDataBlock = new LoggedDataBlock() ;
      objDataBlock.m_objOwnerLoggingFunction = objOwnerLoggingFunction;
      objDataBlock.DataStart = new DateTime(DataStart.Ticks) ;
      objDataBlock.m_bFilled = new bool[m_bFilled.Length];
      objDataBlock.DataReadings = new ArrayList(DataReadings.Count) ;
      int index = 0;
      foreach(double dValue in DataReadings)
      {
        objDataBlock.DataReadings.Add(dValue) ;
        // Fill flags are copied only when there is exactly one per reading. Otherwise the copy
        // gets an all-false array of the same length.
        if (m_bFilled.Length == DataReadings.Count)
        {
          objDataBlock.m_bFilled[index] = m_bFilled[index];
        }
        index ++;
      }
      objDataBlock.m_bHasGaps = m_bHasGaps;
      objDataBlock.m_bHasValues = m_bHasValues;
      return objDataBlock ;
    }

    /// <summary>
    /// find whether one data block is identical to another
    /// </summary>
    public bool IsEqualTo(LoggedDataBlock loggedDataBlock)
    {
      //First check the logger and start times are the same
      if (loggedDataBlock.DataStart != DataStart || 
        loggedDataBlock.DataReadings.Count != DataReadings.Count ||
        loggedDataBlock.m_bFilled.Length != m_bFilled.Length ||
        loggedDataBlock.m_bHasValues != m_bHasValues ||
        loggedDataBlock.m_bHasGaps != m_bHasGaps
        )
      {
        return false;
      }
      
      int index = 0;
      // Fill flags are compared only when they line up one-to-one with the readings. The length
      // check above already makes both blocks' flag arrays the same size.
      bool bDoingFilled = m_bFilled.Length == DataReadings.Count ;
      //Check that all the readings are the same
      foreach(double dValue in DataReadings)
      {
        if((dValue != loggedDataBlock[index])
          ||
          (bDoingFilled && (m_bFilled[index] != loggedDataBlock.m_bFilled[index])
          )
        )
        {
          return false;
        }
        index ++;
      }
      return true;
    }

    /// <summary>
    /// Gets the time that the data finishes at
    /// </summary>
    /// <returns>time of last reading</returns>
    public DateTime DataFinish
    {
      get
      {
        DateTime dtFinish = DataStart;

        if (dtFinish.Year > 1)
        {
          // A block with the default start of year 1 has never been given a start time, so its
          // finish is reported as that same unset start.
          int iSeconds = (int)(DataReadings.Count 
            * m_objOwnerLoggingFunction.DataInterval.TotalSeconds) - 1;
          // An empty block finishes at its start rather than one second before it.
          iSeconds = DataReadings.Count == 0 ? 0 : iSeconds;
          dtFinish = dtFinish.AddSeconds(iSeconds);
        }
        return dtFinish;
      }
    }

    public LoggedDataBlock GetDataUpto(DateTime dateTime)
    {
      return GetData(dateTime,false);
    }

    public LoggedDataBlock GetDataFrom(DateTime dateTime)
    {
      return GetData(dateTime,true);
    }

    private LoggedDataBlock GetData(DateTime dateTime, bool bStartBlock)
    {
      LoggedDataBlock loggedDataBlock = null;
      // Returns null when the time lies outside the block. DataFinish is inclusive, so the last
      // second is still accepted.
      if (dateTime < DataStart || dateTime > DataFinish)
      {
        return loggedDataBlock;
      }

      TimeSpan span = dateTime - DataStart;
      // Converts the offset into a reading index, truncating toward zero. For example, 150 seconds
      // at a 60 second interval gives index 2, the reading that covers that time.
      int iIndex = (int)(span.TotalSeconds / m_objOwnerLoggingFunction.DataInterval.TotalSeconds);
      // From mode keeps the reading at the index and every reading after it. Upto mode keeps
      // readings 0 through the index inclusive.
      int iCount = bStartBlock?DataReadings.Count-iIndex:iIndex + 1;
      loggedDataBlock = new LoggedDataBlock();
      // In From mode the new block starts at the start of the interval containing the requested
      // time, so every reading keeps its time.
      loggedDataBlock.DataStart = bStartBlock?DataStart.AddSeconds(iIndex * m_objOwnerLoggingFunction.DataInterval.TotalSeconds):DataStart;
      loggedDataBlock.m_objOwnerLoggingFunction = m_objOwnerLoggingFunction;
      // The range is a shallow copy of the readings only. The fill flags and the gap and value
      // flags are not carried over.
      loggedDataBlock.DataReadings = DataReadings.GetRange(bStartBlock?iIndex:0,iCount);
      // Callers get null for a time outside the block and also for an empty result, never an empty
      // block.
      loggedDataBlock = loggedDataBlock.DataReadings.Count > 0 ? loggedDataBlock : null;
      return loggedDataBlock;
    }

    public bool GetReadingContaining(DateTime dateTime, out double dReading)
    {
      dReading = 0;
      // Outside the block the method returns false and leaves dReading at 0.
      if (dateTime < DataStart || dateTime > DataFinish)
      {
        return false;
      }

      DateTime dataStart = new DateTime(DataStart.Ticks);
      DateTime dataFinish = dataStart + m_objOwnerLoggingFunction.DataInterval;
      foreach(double d in DataReadings)
      {
        // An interval includes its start but not its end, so a time exactly on a boundary
        // matches the reading that starts there, as in GetData.
        if (dateTime >= dataStart && dateTime < dataFinish)
        {
          dReading = d;
          return true;
        }
        dataStart = dataFinish;
        dataFinish = dataStart + m_objOwnerLoggingFunction.DataInterval;
      }
      return false;
    }

    /// <summary>
    /// Determines whether a block overlaps this block
    /// </summary>
    /// <param name="objLoggedDataBlock">LoggedDataBlock to check if there is intersection</param>
    /// <returns>true if objLoggedDataBlock overlaps the this block,
    /// false if there is no overlap</returns>
    public bool Intersect(LoggedDataBlock objLoggedDataBlock)
    {
      // The other block's start or finish lies inside this block, or it wholly contains this one.
      return (
               (objLoggedDataBlock.DataStart >= DataStart && objLoggedDataBlock.DataStart <= DataFinish) || 
               (objLoggedDataBlock.DataFinish >= DataStart && objLoggedDataBlock.DataFinish <= DataFinish) ||
               (objLoggedDataBlock.DataStart < DataStart && objLoggedDataBlock.DataFinish > DataFinish)
             );
    }
    #endregion Functions
  }

  /// <summary>
  /// A list of LoggedDataBlock objects with typed overloads over ArrayList. The base untyped Add
  /// and Insert are still reachable, so other types can still get in.
  /// </summary>
  internal partial class LoggedDataBlockList : ArrayList
  {
    /// <summary>
    /// Indexer get property
    /// </summary>
    public new LoggedDataBlock this[int index]
    {
      get{return (LoggedDataBlock)base[index];}
    }

    /// <summary>
    /// Type specific Add method for LoggedDataBlock objects
    /// </summary>
    /// <param name="objLoggedDataBlock">LoggedDataBlock object to add to the collection</param>
    /// <returns></returns>
    public int Add(LoggedDataBlock objLoggedDataBlock)
    {
      return base.Add(objLoggedDataBlock) ;
    }

    /// <summary>
    /// Insert method for LoggedDataBlock objects
    /// </summary>
    /// <param name="index">The index to insert the LoggedDataBlock object at</param>
    /// <param name="objLoggedDataBlock">LoggedDataBlock object to add to the collection</param>
    public void Insert(int index,LoggedDataBlock objLoggedDataBlock)
    {
      base.Insert(index,objLoggedDataBlock) ;
    }

    /// <summary>
    /// Remove method for LoggedDataBlock objects
    /// </summary>
    /// <param name="objLoggedDataBlock">LoggedDataBlock object to remove from the collection</param>
    public void Remove(LoggedDataBlock objLoggedDataBlock)
    {
      base.Remove(objLoggedDataBlock) ;
    }

    /// <summary>
    /// Determines whether the collection contains the given LoggedDataBlock object
    /// </summary>
    /// <param name="objLoggedDataBlock">The LoggedDataBlock object to check for</param>
    /// <returns>True if the collection contans the given object, otherwise false</returns>
    public bool Contains(LoggedDataBlock objLoggedDataBlock)
    {
      return base.Contains(objLoggedDataBlock) ;
    }
  }
}
