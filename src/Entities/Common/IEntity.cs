namespace SyreRel.API.Entities.Common
{
    /// <summary>
    /// Key, creation time and a delete flag shared by entities; IsDelete marks a row as deleted
    /// while the row stays stored.
    /// </summary>
    public interface IEntity<TKey> : IEntity
    {
        public TKey  Id { get; set; }
        public DateTime CreateDate { get; set; }
        public bool IsDelete { get; set; }
    }

    /// <summary>
    /// Marks the types that a repository serves.
    /// </summary>
    public interface IEntity;
}
