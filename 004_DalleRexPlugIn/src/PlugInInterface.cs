using DalleRex.CommonData;
using DalleRex.CommonLib;
using DalleRex.Log;

namespace DalleRex.PlugIn
{
}
