namespace Minerel.Charageki
{
    /// <summary>
    /// スクリプトコマンドの実体.
    /// args は「,」で区切った引数で、引数がある時は最後に行全体が付く (引用符の中身を取り出すため).
    /// </summary>
    public delegate void CommandDelegate(string[] args, Program prog);
}
