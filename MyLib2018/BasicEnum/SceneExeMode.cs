/*
 * Names the action to apply to scenes: delete all, or delete, add, play or stop a single scene.
 */
namespace MyLib2018.BasicEnum
{
    // 场景执行模式
    public enum SceneExeMode
    {
        DeleteAll,
        DeleteSingle,
        AddSingle,
        PlaySingle,
        StopSingle
    }
}
