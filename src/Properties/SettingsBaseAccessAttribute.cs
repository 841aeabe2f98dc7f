namespace System.Configuration {
    
    
    /// <summary>
    ///   Settings.Designer.cs のイベント ハンドラーに付けられる属性です。メンバーはありません。
    /// </summary>
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Method)]
    internal sealed class SettingsBaseAccessAttribute : global::System.Attribute {
    }
}
