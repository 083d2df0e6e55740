namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// 繼承CommandFormatErrorReport 的類別，此錯誤的原因是狀態讀取儀器回覆給電腦的內容起始字元（Prefix）不是「&lt;」。
    /// </summary>
    public class WrongPrefixErrorReport : CommandFormatErrorReport
    {
        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="responseCommand">回應字串。</param>
        /// <param name="associatedCommand">正在執行中的命令。</param>
        public WrongPrefixErrorReport(string responseCommand, DeltaCommand associatedCommand) : base(responseCommand, associatedCommand) { }

        /// <summary>
        /// 取得錯誤類型的敘述。
        /// </summary>
        /// <returns>描述此錯誤的資訊。</returns>
        protected override string GetDescription()
        {
            // Fixed text; unlike the format error, it names no command.
            return Resources.String_ErrorDesc_WrongPrefix;
        }

        /// <summary>
        /// 取得錯誤的簡名。
        /// </summary>
        /// <returns>錯誤的簡短名稱，中間不可有空格。</returns>
        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_WrongPrefix;
        }

    }

    /// <summary>
    /// 继承CommandFormatErrorReport 的类别，此错误的原因是状态读取仪器回覆给设备的内容的格式不合。
    /// </summary>
    public class InvalidFormatErrorReport : CommandFormatErrorReport
    {
        /// <summary>
        /// 新建 instance。
        /// </summary>
        /// <param name="responseCommand">错误原因。</param>
        /// <param name="associatedCommand">正在执行中的指令。</param>
        public InvalidFormatErrorReport(string responseCommand, DeltaCommand associatedCommand) : base(responseCommand, associatedCommand) { }

        /// <summary>
        /// 取得错误类型的描述。
        /// </summary>
        /// <returns>此错误的描述信息。</returns>
        protected override string GetDescription()
        {
            // Inserts the prefix of the running command so the message names which command got the
            // malformed reply; AssociatedCommand must not be null here or this throws.
            return string.Format(Resources.String_ErrorDesc_CommandFormat, AssociatedCommand.CommandPrefix);
        }

        /// <summary>
        /// 取得错误的简名。
        /// </summary>
        /// <returns>错误的简名，中间不可有空格。</returns>
        protected override string GetCategoryName()
        {
            // Category names must contain no spaces, so the resource text has to keep that rule.
            return Resources.String_ErrorType_CommandFormat;
        }

    }
}
