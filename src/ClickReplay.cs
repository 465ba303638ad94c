namespace qnHuBaoHuNew
{
    /// <summary>
    /// 点击回放, 参数为局号
    /// </summary>
    public delegate void ClickReplay(string juhao);
}
