using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// 刪除資料夾的命令。
    /// <param name="test">Directory：資料夾名稱;該資料夾會儲存於儀器的SD卡中。<para />RemoveChildren：是否要在刪除該資料夾前，先刪除掉該資料夾中的所有檔案與子資料夾。</param>
    /// <br />
    /// 语法：RMDIR,&lt;Prefix&gt;,&lt;DIRECTORY&gt;,&lt;REMOVECHILDREN&gt;<br />
    /// 用例：RMDIR,&gt;,PC03,1<br />
    /// 注：刪除PC03資料夾及其子資料夾。
    /// </summary>
    public class RemoveDirectory : DeltaCommand
    {
        /// <summary>
        /// 取得。
        /// </summary>
        public FieldString Directory { get { return Fields[0] as FieldString; } }

        /// <summary>
        /// 取得。
        /// </summary>
        public FieldFlag RemoveChildren { get { return Fields[1] as FieldFlag; } }

        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="sendPrefix">傳送前綴字串。</param>
        /// <param name="receivePrefix">接受前綴字串。</param>
        public RemoveDirectory(string sendPrefix, string receivePrefix)
            : this(sendPrefix, receivePrefix, "", false) { }

        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="sendPrefix">傳送前綴字串。</param>
        /// <param name="receivePrefix">接受前綴字串。</param>
        /// <param name="directory">儲存於SD卡中資料夾的名稱。</param>
        /// <param name="removeChildren">是否要刪除掉子資料夾和檔案。</param>
        public RemoveDirectory(string sendPrefix, string receivePrefix, string directory, bool removeChildren)
            : base("RMDIR", sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes: Directory reads Fields[0] and
            // RemoveChildren reads Fields[1], as the RMDIR syntax puts the directory before the
            // flag. The two-argument constructor arrives here with an empty name and false.
            Fields.Add(new FieldString(directory));
            // Swapping these two Adds would make both property casts yield null, since each type's
            // `as` cast would fail.
            Fields.Add(new FieldFlag(removeChildren));
        }
    }
}
