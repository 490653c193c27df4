/*
 * Declares a user state part that can be initialized, persisted and flagged for a server model
 * update.
 */
namespace Model.User.Parts.Base
{
    public interface IUserStatePart
    {
        void Initialize();
        void Persist();
        bool NeedUpdateServerModel { get; set; }
    }
}
