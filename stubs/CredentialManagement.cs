// Stand-in for the CredentialManagement package (the Windows credential store). Entries are kept in one
// file, credentials.json, in the folder named by the app setting CredentialStoreFolder.
