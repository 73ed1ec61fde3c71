namespace SPDS.NET.Entities
{
    public enum SelectionEnum
    {
        /// <summary>
        /// Выбираем все объекты(не с клавы, а в пространстве)
        /// </summary>
        All,

        /// <summary>
        /// Выбираем клавой
        /// </summary>
        Select,

        /// <summary>
        /// Выбираем объекты с фильтром
        /// </summary>
        Filter,
    }
}
