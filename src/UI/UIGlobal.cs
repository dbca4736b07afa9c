using System;
using System.Reflection;
using QuavaVex.Properties;

namespace QuavaVex
{
    /// <summary>
    ///     控件全局参数类
    /// </summary>
    public static class UIGlobal
    {
        /// <summary>
        ///     库版本号
        /// </summary>
        public static string Version { get; set; } = Assembly.GetExecutingAssembly().GetName().Version + @" "
                                                     + Resources.Name;
    }
}
