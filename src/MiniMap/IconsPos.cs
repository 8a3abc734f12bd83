namespace MiniMap
{
    /// <summary>
    /// One element's pin on the minimap: the element id, its position in thousandths relative to
    /// the map origin, and the pixel type and icon it is drawn with. A default value has id 0 and
    /// type None, which callers read as "not found".
    /// </summary>
    public struct IconsPos
    {
        public int id;
        public VInt2 pos;
        public MapPixelType type;
        public int icon;
        public SyncState state;

        /// <summary>
        /// Moves the pin and records its sync state, given as the SyncState number.
        /// </summary>
        public void SetData(VInt2 pos, int state)
        {
            this.pos = pos;
            this.state = (SyncState)state;
        }
    }
}
