/*
 * Turns each user operation into an XML-RPC call, sends it through the owning Slurpee, and wraps
 * the reply in info objects built from Hashtables. The four-argument PostRequest override stamps
 * each request with this session's Validator and ID before forwarding it. When the server answers
 * with fault code 10, the override runs a Diffie-Hellman exchange through CreateUserSession,
 * stores the new Key and resends the request once. CreateSession runs the same exchange on demand.
 * XML-RPC parameters are positional, so the order of the AddParam calls in each method must match
 * the server method.
 */
using System;
using System.Collections;
using System.Net;
using Renbelix.Util.Crypto;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;

namespace Renbelix.Core.Server
{
  public class UserSession : Session, IUserServlet, ISessionFactory
  {

    internal UserSession()
    {
    }

    internal UserSession(Slurpee slurpee, UserInfo userInfo, KeyPair asymmetricKey)
      : base(slurpee, userInfo, asymmetricKey)
    {
      validator = null;
    }
    public static UserSession CreateSession(Slurpee slurpee, UserInfo userInfo, KeyPair asymmetricKey)
    {
      return new UserSession(slurpee, userInfo, asymmetricKey);
    }
    public SessionInfo CreateClientSession(string clientID, string keyExchangeData)
    {
      // A user session cannot create client sessions; every call throws.
      throw new Exception("CreateClientSession is unsuported method");
    }
    /// <summary>
    /// Posts straight through Slurpee rather than this class's PostRequest. A fault code 10 here is
    /// therefore not answered by another key exchange, which would call this method again.
    /// </summary>
    public SessionInfo CreateUserSession(string userId, string keyExchangeData)
    {
      XmlRpcRequest request = new XmlRpcRequest("session.createUserSession");
      request.AddParam(userId);
      request.AddParam(keyExchangeData);

      request.Validator = Validator;
      request.ID = this.ID;
      // No connection is required, and an error disconnects. The reply must be a string holding
      // the server's key exchange data, or a ProtocolViolationException is thrown.
      XmlRpcResponse response = this.Slurpee.PostRequest(request, false, true, Tracer.PROTOCOL_CLIENT);

      if (response == null || !(response.ReturnValue is string))
        throw new ProtocolViolationException("Null response from UserSession#CreateUserSession");
      // Only KeyExchangeData is filled in the returned info.
      SessionInfo sessionInfo = new SessionInfo();
      sessionInfo.KeyExchangeData = (string)response.ReturnValue;
      
      return sessionInfo;
    }
    /// <summary>
    /// The cast throws if the base session info is not a UserInfo.
    /// </summary>
    public UserInfo Info { get { return (UserInfo)SessionInfo; } }
    public override string ID { get { return Info.ID; } }
    public override string Name { get { return Info.Name; } }
    
    
    
    public void SetUserInfo(UserInfo info)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.setUserInfo");
      // Sent as a Hashtable through the info's conversion, and traced under the client protocol
      // flag rather than the user one.
      request.AddParam((Hashtable)info);
      
      PostRequest(request, Tracer.PROTOCOL_CLIENT);
    }
    /// <summary>
    /// Returns XmlRpcException.FailBadPassword when the server rejects the old password, and
    /// ZeroFaultCode on success; other failures propagate.
    /// </summary>
    public int SetRestorePassword(string oldPassword, string newPassword)
    {
      // Both messages are always sent in this order, and each stays empty when its config switch
      // is off. By default only the encrypted pair is filled.
      Config config = Engine.GetEngine().Config;
      string clear_message = "";
      if (config.Get("UserSession.RestorePasswordUseClearData", false))
        clear_message = EncodePair(oldPassword, newPassword);
      string encrypted_message = "";
      if (config.Get("UserSession.RestorePasswordEncryptData", true))
        encrypted_message = EncryptPair(oldPassword, newPassword);
      XmlRpcRequest request = new XmlRpcRequest("user.setRestorePassword");
      request.AddParam(encrypted_message);
      request.AddParam(clear_message);

      try
      {
        PostRequest(request, Tracer.PROTOCOL_USER);
      }
      catch (ApplicationException ae)
      {
        // Looks for the XML-RPC fault inside the ApplicationException. The bare rethrow keeps the
        // original stack trace for every other case.
        XmlRpcException xe = ae.InnerException as XmlRpcException;
        if (xe != null && xe.faultCode == XmlRpcException.FailBadPassword)
          return xe.faultCode;
        throw;
      }

      return XmlRpcException.ZeroFaultCode;
    }
    public bool ApplyRestorePassword(string userID, string restorePassword)
    {
      // Uses the same message pairing as SetRestorePassword, built from the user ID instead of the
      // old password.
      Config config = Engine.GetEngine().Config;
      string clear_message = "";
      if (config.Get("UserSession.RestorePasswordUseClearData", false))
        clear_message = EncodePair(userID, restorePassword);
      string encrypted_message = "";
      if (config.Get("UserSession.RestorePasswordEncryptData", true))
        encrypted_message = EncryptPair(userID, restorePassword);
      XmlRpcRequest request = new XmlRpcRequest("user.applyRestorePassword");
      request.AddParam(encrypted_message);
      request.AddParam(clear_message);
      
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);

      // The reply must be a boolean; the cast throws on null or any other type.
      return (bool)response.ReturnValue;
    }
    public ShareInfo CreateMonitor(MonitorInfo monitorInfo)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.createMonitor");
      request.AddParam((Hashtable)monitorInfo);

      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);
      return new ShareInfo(response.ReturnValue as Hashtable);
    }
    public void DeleteMonitor(string monId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.deleteMonitor");
      request.AddParam(monId);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void SetMonitorInfo(string shareId, MonitorInfo monitorInfo)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.setMonitorInfo");
      request.AddParam(shareId);
      request.AddParam(monitorInfo);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public ArrayList ListShares()
    {
      XmlRpcRequest request = new XmlRpcRequest("user.listShares");
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);
      // A missing reply is reported as suspicious and becomes an empty list instead of an
      // exception.
      if (response == null || response.ReturnValue == null)
      {
        Engine.SuspiciousException(new ApplicationException("Null result from ListShares!"));
        return new ArrayList(0);
      }

      ArrayList sl = new ArrayList();
      // Each returned item must be a Hashtable, or the foreach cast throws.
      foreach (Hashtable item in (ArrayList)response.ReturnValue)
        sl.Add(new ShareInfo(item));
      return sl;
    }
    public void PostShare(string shareId, ShareInfo shareInfo)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.postShare");
      request.AddParam(shareId);
      request.AddParam((Hashtable)shareInfo);
      
      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public ShareInfo CreateShare(ShareInfo info)
    {
      return CreateShare(null, info);
    }
    public ShareInfo CreateShare(string shareID, ShareInfo info)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.createShare");
      request.AddParam(shareID);
      request.AddParam((Hashtable)info);
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);

      // A reply that is not a Hashtable makes the cast throw.
      return new ShareInfo((Hashtable)response.ReturnValue);
    }
    public void DeleteShare(string shareId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.deleteShare");
      request.AddParam(shareId);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void RequestFileList(string shareId, string folderId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.requestFileList");
      request.AddParam(shareId);
      request.AddParam(folderId);
      
      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public FolderInfo GetFolderInfo(string shareID, string relpath)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.getFolderInfo");
      request.AddParam(shareID);
      request.AddParam(relpath); 
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);

      return new FolderInfo((Hashtable)response.ReturnValue);
    }
    public void RequestChangedFiles(string shareId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.requestChangedFiles");
      request.AddParam(shareId);

      // Traced only when both the user protocol and the periodic trace flags are on.
      PostRequest(request, Tracer.PROTOCOL_USER && Tracer.PERIODIC);
    }
    public ArrayList GetFileVersions(string shareId, string versionId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.getFileVersions");
      request.AddParam(shareId);
      request.AddParam(versionId);
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);

      if (response == null || response.ReturnValue == null)
      {
        Engine.SuspiciousException(new ApplicationException("Null result from GetFileVersions!"));
        return new ArrayList(0);
      }

      // Returns the list as received, without wrapping its items.
      return (ArrayList)response.ReturnValue;
    }
    public void PurgeDeleted(string shareId, ArrayList folderList)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.purgeDeleted");
      request.AddParam(shareId);
      request.AddParam(folderList);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void PurgeVersions(string shareId, ArrayList itemList)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.purgeVersions");
      request.AddParam(shareId);
      request.AddParam(itemList);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void RevertFile(string shareId, string relpath, string versionId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.revertFile");
      request.AddParam(shareId);
      request.AddParam(relpath);
      request.AddParam(versionId);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public SubscriptionInfo Subscribe(SubscriptionInfo subscriptionInfo)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.subscribe");
      request.AddParam((Hashtable)subscriptionInfo);
      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);

      return new SubscriptionInfo((Hashtable)response.ReturnValue);
    }

    public void Undelete(string shareId, string relPath)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.undelete", true);
      request.AddParam(shareId);
      request.AddParam(relPath);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void GetFiles(string shareId, string localPath, string relpath, string transaction)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.getFiles");
      request.AddParam(shareId);
      request.AddParam(localPath);
      request.AddParam(relpath);
      request.AddParam(transaction);
      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void PutFiles(string shareId, string folderPath, ArrayList fileList)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.putFiles");
      request.AddParam(shareId);
      request.AddParam(folderPath);
      request.AddParam(fileList);
      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public void UserCreateRemote(UserInfo user)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.userCreateRemote");
      request.AddParam((Hashtable)user);
      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    public ShareInfo MapRemoteShare(string shareId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.mapRemoteShare");
      request.AddParam(shareId);

      XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_USER);
      return new ShareInfo((Hashtable)response.ReturnValue);
    }

    public void UnmapRemoteShare(string shareId)
    {
      XmlRpcRequest request = new XmlRpcRequest("user.unmapRemoteShare");
      request.AddParam(shareId);

      PostRequest(request, Tracer.PROTOCOL_USER);
    }
    /// <summary>
    /// Order matters: the local value is sent first, and the peer's data must be set before
    /// ComputeKey, whose result replaces this session's Key.
    /// </summary>
    public void CreateSession(string clientId)
    {
      DiffieHellman dhKey = new DiffieHellman();
      string keyExchangeIn = dhKey.ComputeX();
      SessionInfo sessionInfo = CreateUserSession(ID, keyExchangeIn);
      dhKey.KeyExchangeData = sessionInfo.KeyExchangeData;
      this.Key = dhKey.ComputeKey();
    }

    public override XmlRpcResponse PostRequest(XmlRpcRequest request, bool connectRequired, bool disconnectOnError, bool traceFlag)
    {
      try
      {
          // Validator and ID are stored on the request itself, so the retry after a key exchange
          // sends them again unchanged.
          request.Validator = Validator;
          request.ID = this.ID;
          return this.Slurpee.PostRequest(request, connectRequired, disconnectOnError, traceFlag);
      }
      catch (XmlRpcException e)
      {
        // Fault code 10 triggers a fresh key exchange, the same steps as CreateSession, followed
        // by one resend. A failure of the resend lies outside the try and propagates. Any other
        // fault is rethrown as is, and exceptions other than XmlRpcException are never caught
        // here.
        if (e.faultCode == 10)
        {
          DiffieHellman dhKey = new DiffieHellman();
          string keyExchangeIn = dhKey.ComputeX();
          SessionInfo sessionInfo = CreateUserSession(ID, keyExchangeIn);
          dhKey.KeyExchangeData = sessionInfo.KeyExchangeData;
          this.Key = dhKey.ComputeKey();
          return this.Slurpee.PostRequest(request, connectRequired, disconnectOnError, traceFlag);
        }
        throw; 
      }
    }
    
  }
}
