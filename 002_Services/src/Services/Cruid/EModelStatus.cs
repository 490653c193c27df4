/*
 * Model status codes with explicit values 1 and 2, so the default value 0 matches neither member.
 */
namespace Services.Cruid {
    internal enum EModelStatus {
        ClientShouldGetModelFromServer = 1,
        ClientCanUploadModelToServer = 2
    }
}
