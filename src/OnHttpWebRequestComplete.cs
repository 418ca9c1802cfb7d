/// <summary>
/// Callback that receives the HttpPostResponseData when an HTTP request finishes.
/// </summary>
public delegate void OnHttpWebRequestComplete(HttpPostResponseData response);
