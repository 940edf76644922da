namespace HxPdfSignLib
{
    public static class HxUtil
    {
        /// <summary>
        /// Copies each readable public property of source onto the writable public property of
        /// the same name on target. Fields are not copied.
        /// </summary>
        public static void PropertiesCopy<TTarget, TSource>(TTarget target, TSource source)
        {
            foreach (var from in typeof(TSource).GetProperties())
            {
                var to = typeof(TTarget).GetProperty(from.Name);
                if (from.CanRead && to != null && to.CanWrite)
                {
                    to.SetValue(target, from.GetValue(source, null), null);
                }
            }
        }
    }
}
