public enum Layer
{
    Default = 0,
    TransparentFX = 1
}
