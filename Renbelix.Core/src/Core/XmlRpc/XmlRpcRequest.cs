/*
 * Represents one XML-RPC method call, either parsed from received XML on the server side or built
 * up and posted over HTTP on the client side. The server constructor fills the method name and
 * parameter list from the document. On the client, AddParam appends values in order, and the Xml
 * property turns them back into a methodCall document. Post sends the text from ToString,
 * optionally signed through the Validator, and returns the parsed response. A single static
 * profile is shared by every instance and collects timings for all posts in the process.
 */
namespace Renbelix.Core.XmlRpc
{
	using System;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Xml;
	using System.Text;
  using System.Collections;
  using Renbelix.Util.Crypto;

  /// <summary>
  /// Summary description for XmlRpcRequest.
  /// </summary>
  public class XmlRpcRequest : XmlRpcObject, IDisposable
  {
    /// <summary>
    /// Static, so timings and errors from every request in the process accumulate in one profile.
    /// </summary>
    static XmlRpcProfile profile = new XmlRpcProfile();

    XmlRpcProfile Profile
    {
      get { return profile; }
    }

    string methodName;
    ArrayList parameters;
    TcpClient replyClient = null;
    bool ignoreTimeout = false;
		string received = null;
		IValidator validator = null;
    string id = null;
    bool _Hurry = false;

    /// <summary>
    /// Constructor used on server to parse call and compose a response
    /// </summary>
    /// <param name="request"></param>
    public XmlRpcRequest(string request, TcpClient client)
    {
      replyClient = client;

			received = request;
			XmlDocument doc = new XmlDocument();
			// With no resolver, external references inside the received XML are not fetched while
			// loading.
			doc.XmlResolver = null;
			doc.LoadXml(request);
			// Requires a methodCall root element; without one methodCall is null and the next line
			// throws NullReferenceException.
			XmlNode methodCall = doc.SelectSingleNode("/methodCall");
      XmlNode methodNameNode = methodCall.SelectSingleNode("methodName");
      methodName = methodNameNode.InnerText;

      /// Parse the parameters
      parameters = new ArrayList();
      foreach (XmlNode param in methodCall.SelectNodes("//param"))
      {
        // Parameters keep document order; the first child of each value element is what
        // NodeToObject converts.
        parameters.Add(NodeToObject(param.SelectSingleNode("value").FirstChild));
      }
    }

    /// <summary>
    /// Constructor used on client to issue outbound call
    /// </summary>
    /// <param name="methodName"></param>
    public XmlRpcRequest(string methodName) : this(methodName, false) {}

    /// <summary>
    /// Constructor used on client to issue outbound call
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="ignoreTimeout">Whether to just throw or to return a priori failure indicator on timeout</param>
    public XmlRpcRequest(string methodName, bool ignoreTimeout)
    {
      this.ignoreTimeout = ignoreTimeout;
      parameters = new ArrayList();
      this.methodName = methodName;
    }

    /// <summary>
    /// Dispose(false) releases nothing, so the reply client is only closed through an explicit
    /// Dispose.
    /// </summary>
    ~XmlRpcRequest()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (null != replyClient)
        {
          replyClient.Close();
        }

        // After disposal parameters is null, so AddParam or the Xml property would then throw
        // NullReferenceException.
        replyClient = null;
        parameters = null;
        validator = null;
      }
    }

    /// <summary>
    /// Adds a parameter. We allow anything to be sent as a parameter. It is the responsibility
    /// of the actual object being called to understand this.
    /// </summary>
    /// <param name="data"></param>
    public virtual void AddParam(object data)
    {
      parameters.Add(data);
    }

    public XmlRpcResponse Post
    (
			string url
    )
    {
      HttpWebResponse response = null;
      HttpWebRequest request = null;
      Stream requestStream = null;
      Stream stream = null;

      try
      {
				Tracer.FormatIf
				(
					Tracer.XMLRPC,
					"Posting XMLRPC call: {0}\nTarget URL={1}\n{2}",
					MethodName,
					url,
					this
				);

				string req = ToString();
				byte[] reqb = Encoding.UTF8.GetBytes(req);
				request = WebRequest.Create(url) as HttpWebRequest;
        // Hurry only changes the fallback: 60000 ms instead of 120000 ms when the config has no
        // Xmlrpc.Timeout entry; a configured value applies to both.
        if(Hurry)
          request.Timeout = Engine.GetEngine().Config.Get("Xmlrpc.Timeout", 60000);
        else
          request.Timeout = Engine.GetEngine().Config.Get("Xmlrpc.Timeout", 120000);
				request.Method = "POST";
        // An empty proxy makes the call go directly to the target host.
        request.Proxy = GlobalProxySelection.GetEmptyWebProxy();
        request.KeepAlive = true;
        // The body is sent right after the headers, without waiting for a 100 Continue reply.
        request.ServicePoint.Expect100Continue = false;
				request.ContentType = "text/xml; charset=UTF-8";
				request.ContentLength = reqb.Length;
        // With buffering off, ContentLength must equal the bytes actually written, which is why it
        // is taken from reqb.Length.
        request.AllowWriteStreamBuffering = false;

        // Add the sender auth header if we have an ID
        if (null != ID)
        {
          // Setting ID also requires Validator to be set, otherwise this throws. The hash covers
          // the exact UTF-8 body bytes, so the header is Basic base64 of "ID:hash" for this body
          // only.
          string api = string.Format("{0}:{1}", ID, validator.ComputeHash(reqb));

          request.Headers.Set
          (
            "Authorization",
            "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(api))
          );
        }

				requestStream = request.GetRequestStream();
				requestStream.Write(reqb, 0, reqb.Length);
          
				// The clock starts after the body is written, so recorded durations cover only
				// waiting for the response.
				DateTime start = DateTime.UtcNow;

        try
        {
          response = request.GetResponse() as HttpWebResponse;
        }
        catch (WebException e)
        {
          // Timeouts are recognised by the exception status, or by the text "timed-out" in the
          // exception message.
          bool timedOut = (e.Status == WebExceptionStatus.Timeout || 0 <= e.Message.IndexOf("timed-out"));
          Profile.ErrorReceived(e, DateTime.UtcNow - start, reqb.Length, methodName, timedOut, ignoreTimeout);

          // Only a timeout together with ignoreTimeout becomes a response with code -1; any other
          // WebException is rethrown after being profiled.
          if (timedOut && ignoreTimeout)
          {
					  Tracer.FormatIf
					  (
						  Tracer.TIMEOUTS,
						  "Ignoring timeout for {0}",
						  methodName
					  );

            if (null != e.Response)
            {
              // The error response is closed here so its connection is released before returning.
              e.Response.Close();
            }

            return new XmlRpcResponse(-1, "Method timed out");
          }

          throw e;
        }
        catch (Exception e)
        {
          Profile.ErrorReceived(e, DateTime.UtcNow - start, reqb.Length, methodName);
          throw e;
        }

        // Success is recorded before the body is parsed, so XML loading time is not part of the
        // measurement.
        Profile.ResponseReceived(DateTime.UtcNow - start, reqb.Length, methodName);
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;

				// load within time; time out otherwise
				stream = response.GetResponseStream();
				doc.Load(stream);
				XmlRpcResponse xmlRpcResponse = new XmlRpcResponse(doc);

				// just checking for the possible exception
				// we also use this property later on to get our response object
				xmlRpcResponse.CheckForError();

				Tracer.FormatIf
				(
					Tracer.XMLRPC,
					"XMLRPC Response for call: {0}\nTarget URL={1}\n{2}",
					MethodName,
					url,
					xmlRpcResponse
				);

				return xmlRpcResponse;			
      }
      finally
      {
        // Each cleanup step has its own try so a failure closing one object still lets the others
        // close; failures are reported, not rethrown.
        try
        {
          if (response!=null)
            response.Close();
        }
        catch(Exception e)
        {
          Engine.SuspiciousException(e, "closing response");
        }

        try
        {
          if (stream!=null)
          {
            stream.Flush();	
            stream.Close();
          }
        }
        catch(Exception e)
        {
          Engine.SuspiciousException(e, "closing response stream");
        }

        try
        {
          if (requestStream != null)
          {
            requestStream.Flush();
            requestStream.Close();
          }
        }
        catch(Exception e)
        {
          Engine.SuspiciousException(e, "closing request stream");
        }
        // Dumps the full shared profile after every post when both trace flags are on.
        if (Tracer.XMLRPC && Tracer.PROFILING)
        {
          Tracer.Trace(Profile.ToString(Tracer.DETAILED));
        }
      }
    }

    public bool Hurry { get { return _Hurry; } set { _Hurry = value; } }
    public string ID { get { return id; } set { id = value; } }
		public IValidator Validator { get { return validator; } set { validator = value; } }
		/// <summary>
		/// Holds the raw XML only for requests built by the server constructor; client-built
		/// requests return null.
		/// </summary>
		public string Request { get { return received; } }

    /// <summary>
    /// Builds a fresh document on each read, so later AddParam calls show up in the next read.
    /// </summary>
    public override XmlDocument Xml
    {
      get
      {
        XmlDocument doc = new XmlDocument();
        XmlElement call = doc.CreateElement("methodCall");

        XmlElement method = doc.CreateElement("methodName");
        XmlText methodVal = doc.CreateTextNode(methodName);
        doc.AppendChild(call).AppendChild(method).AppendChild(methodVal);

        XmlElement paramsElement = doc.CreateElement("params");
        call.AppendChild(paramsElement);

        foreach (object param in parameters)
        {
          XmlNode node = ObjectToNode(doc, param);
          // A parameter that ObjectToNode cannot convert is dropped, so later ones move up: for
          // [a, x, b] with x unconvertible, two param elements are written.
          if (null != node)
          {
            paramsElement
              .AppendChild(doc.CreateElement("param"))
              .AppendChild(doc.CreateElement("value"))
              .AppendChild(node);
          }
        }

        return doc;
      }
    }

    public string MethodName { get { return methodName; } }
    /// <summary>
    /// Returns the live list, so changes made by callers affect what Xml and Post send.
    /// </summary>
    public ArrayList Parameters { get { return parameters; } }
  }
}
