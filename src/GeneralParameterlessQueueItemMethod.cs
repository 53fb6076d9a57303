/// <summary>
/// A method with no arguments handed from another thread to run on the main thread.
/// </summary>
public delegate void GeneralParameterlessQueueItemMethod();
