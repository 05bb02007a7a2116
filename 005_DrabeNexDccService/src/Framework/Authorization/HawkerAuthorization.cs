/*
 * Handles sign-in and access checks. It loads or creates a persisted RSA host identity for signing
 * and reading tokens, keeps per-role login, register and access controllers and login validators,
 * and runs three sign-in paths. Configurate must run before any login or session method, because
 * it supplies the Redis and database factories, the session storage, the validators and the
 * error-count rule. Init must set Host before the token generator or validator is first read,
 * since both capture Host on creation. Each sign-in path checks the rules, finds the user, builds
 * a Session through packageSession, stores an auth-token mapping and the session, and returns a
 * signed token. Failures are reported back to the rules, and a login log row is written.
 */
using MongoDB.Entities;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Authorization.Login;
using DrabeNex.DccService.Framework.Authorization.Login.LoginControlRuleImpl;
using DrabeNex.DccService.Framework.Authorization.LoginValidator.Impls;
using DrabeNex.DccService.Framework.Authorization.Token;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Modules;
using DrabeNex.DccService.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace DrabeNex.DccService.Framework.Authorization
{
    /// <summary>
    /// 鉴权模块
    /// </summary>
    public class HawkerAuthorization : IHawkerAuthorization
    {
        /// <summary>
        /// 记录会话信息
        /// </summary>
        private SessionStorage _authStorage;
        /// <summary>
        /// token生成器
        /// </summary>
        private TokenGenerator _tokenGenerator;
        /// <summary>
        /// 登录控制 规则 记录器，依次进行规则验证
        /// </summary>
        private readonly List<ILoginControlRule> _rules = new List<ILoginControlRule>();
        /// <summary>
        /// 登录器
        /// </summary>
        private readonly Dictionary<HawkerRole, ILoginControl> _loginControllers = new Dictionary<HawkerRole, ILoginControl>();
        /// <summary>
        /// 注册器
        /// </summary>
        private readonly Dictionary<HawkerRole, IRegisterControl> _registerControllers = new Dictionary<HawkerRole, IRegisterControl>();
        /// <summary>
        /// 访问器
        /// </summary>
        private readonly Dictionary<HawkerRole, IAccessControl> _accessControllers = new Dictionary<HawkerRole, IAccessControl>();
        /// <summary>
        /// 验证器注册地
        /// </summary>
        public Dictionary<LoginValidatorType, ILoginValidator> _validators = new Dictionary<LoginValidatorType, ILoginValidator>();
        /// <summary>
        /// TOKEN超时时间 (单位分)
        /// </summary>
        public int Timeout { get; set; }
        /// <summary>
        /// 加密方式枚举
        /// </summary>
        public EncryptionMode EncryptionMode { get; set; }
        /// <summary>
        /// token 主机信息
        /// </summary>
        public TokenHost Host { get; set; }
        /// <summary>
        /// TOKEN 生成器
        /// </summary>
        public TokenGenerator TokenGenerator
        {
            get
            {
                // Built once, on first read, from the Host and EncryptionMode current at that
                // moment; later changes to either do not reach the cached generator, so Init
                // should run before the first token is issued.
                if (_tokenGenerator == null)
                {
                    _tokenGenerator = new TokenGenerator(Host, EncryptionMode);
                }
                return _tokenGenerator;
            }
        }
        /// <summary>
        /// 登录控制规则
        /// </summary>
        public ILoginControlRule LoginControlRule
        {
            get
            {
                // Configurate reads this only after assigning _redisFactory, so the rule it
                // registers gets the configured factory; a read before Configurate would cache a
                // rule built with a null factory.
                if (_iLoginControlRule == null)
                {
                    _iLoginControlRule = new ErrorTimeControlRule(_redisFactory);
                }
                return _iLoginControlRule;
            }
        }
        /// <summary>
        /// TOKEN 验证器
        /// </summary>
        public TokenValidator TokenValidator
        {
            get
            {
                // Cached on first read like the generator, so it decodes tokens with whatever Host
                // and EncryptionMode were set then.
                if (_tokenValidator == null)
                {
                    _tokenValidator = new TokenValidator(Host, EncryptionMode);
                }
                return _tokenValidator;
            }
        }

        private ILoginControlRule _iLoginControlRule;
        private TokenValidator _tokenValidator;
        /// <summary>
        /// Set once by Configurate; its null check there also serves as the already-configured
        /// flag.
        /// </summary>
        private RedisProviderFactory _redisFactory;

        /// <summary>
        /// Every user, role and login-log access object below opens its context through
        /// KernelFactory.Value on this factory.
        /// </summary>
        private UnionDBFactory __dbFactory;

        /// <summary>
        /// 初始化信任域
        /// </summary>
        public void Init()
        {
            // Config/Data under the application base directory is created first, because
            // File.WriteAllText below does not create missing directories.
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Config", "Data");
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            var trustFile = System.IO.Path.Combine(AppContext.BaseDirectory, "Config", "Data", "main.el");
            // Reusing the saved host keeps the same key pair across restarts, so tokens signed
            // before a restart can still be read.
            if (System.IO.File.Exists(trustFile))
            {
                // If the file deserializes to null, Host keeps whatever value it had before Init.
                var newHost = System.IO.File.ReadAllText(trustFile).ToObject<TokenHost>();
                if (newHost != null)
                {
                    Host = newHost;
                    Host.State = HostState.Initing;
                }
            }
            else
            {
                Host = new TokenHost() {  Host = "" };
                // A new 2048-bit pair is generated only when no host file exists; Item1 is stored
                // as the private key and Item2 as the public key.
                var keypair = RSAUtitlity.GenRSAKeyPair(2048);
                Host.PrivateKey = keypair.Item1;
                Host.PublicKey = keypair.Item2;
                Host.State = HostState.Initing;
                Host.AddTime = FormatUtility.DateTimeToInt(DateTime.Now);
                Host.UpdateTime = FormatUtility.DateTimeToInt(DateTime.Now);
                var hostJson = Host.ToJson();
                // Saving the JSON here makes the next Init take the file-loading branch instead of
                // generating new keys.
                System.IO.File.WriteAllText(trustFile, hostJson);
            }
            // Both values are reset on every Init and override anything set earlier; 480 minutes
            // is the default session lifetime used when a login passes no timeout.
            this.EncryptionMode = EncryptionMode.RSA;
            this.Timeout = 480;
            // The host goes from Initing to Running only after keys and settings are in place.
            Host.State = HostState.Running;
        }
        /// <summary>
        /// 配置
        /// </summary>
        /// <param name="factory"></param>
        public void Configurate(RedisProviderFactory factory, UnionDBFactory _dbFactory)
        {
            // Only the first call has an effect; later calls, even with different factories, are
            // ignored, which also keeps the dictionary Adds below from hitting duplicate keys.
            if (_redisFactory == null)
            {
                _redisFactory = factory;
                __dbFactory = _dbFactory;
                _authStorage = new SessionStorage(factory);
                this._validators.Add(LoginValidatorType.Image, new ImageLoginValidator(factory));
                this._validators.Add(LoginValidatorType.Behavior, new BehaviorLoginValidator(factory));
                // Reading LoginControlRule here creates the ErrorTimeControlRule with the factory
                // assigned just above.
                this._rules.Add(LoginControlRule);
            }
        }

        #region 注册构建登录器

        /// <summary>
        /// 登录器构造方法
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public ILoginControl GetLoginControl(HawkerRole role = HawkerRole.Member)
        {
            // Controllers come only from AddLoginControl; a role with none registered raises a
            // plain Exception, never null.
            if (_loginControllers.ContainsKey(role))
            {
                return _loginControllers[role];
            }
            throw new Exception("找不到登录模块");
        }

        /// <summary>
        /// 注册器构造方法
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public IRegisterControl GetRegisterControl(HawkerRole role = HawkerRole.Member)
        {
            // Filled by AddRegditControl; an unregistered role throws instead of returning null.
            if (_registerControllers.ContainsKey(role))
            {
                return _registerControllers[role];
            }
            throw new Exception("找不到注册模块");
        }

        /// <summary>
        /// 访问器构造方法
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public IAccessControl GetAccessControl(HawkerRole role = HawkerRole.Member)
        {
            // Looked up by role like the others; an absent role throws.
            if (_accessControllers.ContainsKey(role))
            {
                return _accessControllers[role];
            }
            throw new Exception("找不到访问模块");
        }

        /// <summary>
        /// 验证器构造方法
        /// </summary>
        /// <param name="lvType"></param>
        /// <returns></returns>
        public ILoginValidator GetLoginValidator(LoginValidatorType lvType)
        {
            // After Configurate, Image and Behavior are registered; any other type throws unless
            // added through the public _validators field.
            if (_validators.ContainsKey(lvType))
            {
                return _validators[lvType];
            }
            throw new Exception("不支持的登录验证方式");
        }
        /// <summary>
        /// 会话对象
        /// </summary>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public Session GetSessionByAuthToken(string authToken)
        {
            // Key format is "SESSION_AUTHTOKEN_" plus the token, for example
            // "SESSION_AUTHTOKEN_abc".
            string key = string.Format("SESSION_AUTHTOKEN_{0}", authToken);
            Session se = _redisFactory.Context.StringGet<Session>(key);
            // The key is deleted right after the read, so an auth token can be exchanged for its
            // session once; a second call with the same token no longer finds it.
            _redisFactory.Context.KeyDelete(key);
            return se;
        }
        #endregion
        /// <summary>
        /// 添加登录下控器
        /// </summary>
        /// <param name="role"></param>
        /// <param name="oginlControl"></param>
        public void AddLoginControl(HawkerRole role, ILoginControl oginlControl)
        {
            // The first control registered for a role wins; later registrations for that role are
            // silently ignored.
            if (!_loginControllers.ContainsKey(role))
            {
                _loginControllers.Add(role, oginlControl);
            }
        }
        /// <summary>
        /// 添加注册器
        /// </summary>
        /// <param name="role"></param>
        /// <param name="oginlControl"></param>
        public void AddRegditControl(HawkerRole role, IRegisterControl oginlControl)
        {
            // The same first-registration-wins rule applies as for login controls.
            if (!_registerControllers.ContainsKey(role))
            {
                _registerControllers.Add(role, oginlControl);
            }
        }
        /// <summary>
        /// 使用Login服务封装Session对象输出token串
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public string EncryptSession(Session session)
        {
            // Produces the same kind of token the login paths put into LoginResult.Token.
            return TokenGenerator.GetToken(session);
        }
        /// <summary>
        /// 验证API请求
        /// </summary>
        /// <param name="appSecurityKey"></param>
        /// <param name="timestamp"></param>
        /// <param name="token"></param>
        /// <param name="md5"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        public bool AuthorizeRequest(string appSecurityKey, string timestamp, string token, string md5, params string[] keys)
        {
            // A missing timestamp or signature is rejected before any parsing.
            if (string.IsNullOrEmpty(timestamp) || string.IsNullOrEmpty(md5)) return false;
            try
            {
                // A timestamp that FormatUtility cannot parse throws, and the catch below turns
                // that into a rejection.
                var dt = Utility.FormatUtility.DateTimeFromInt(timestamp);
                var range = (double)(DateTime.Now - dt).TotalSeconds;
                // Requests older than 7200 seconds (two hours) are refused; a timestamp in the
                // future gives a negative range and passes this check.
                if (range > 7200) return false;
            }
            catch
            {
                return false;
            }
            // Extra keys are comma-joined behind an "&", so keys "a" and "b" give "&a,b", and no
            // keys give an empty suffix.
            var keyValues = keys.Length > 0 ? "&" + string.Join(",", keys) : "";
            // The signed text is timestamp, "@", key, "$", token, then the suffix; for example
            // timestamp T, key K, token t and keys a, b hash "T@K$t&a,b".
            var value = $"{timestamp}@{appSecurityKey}${token}{keyValues}".ToMD5();
            // The comparison ignores case, so an uppercase hex digest from AuthorizeRender matches
            // the hash computed here.
            return string.Equals(value, md5, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 渲染页面的授权签名
        /// </summary>
        /// <param name="authKey"></param>
        /// <param name="timestamp"></param>
        /// <param name="token"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        public string AuthorizeRender(string authKey, string timestamp, string token, params string[] keys)
        {
            // Builds the same text as AuthorizeRequest, so a signature rendered here with the same
            // inputs passes that check while the timestamp is within two hours; no age check is
            // done at this point.
            var keyValues = keys.Length > 0 ? "&" + string.Join(",", keys) : "";
            var value = $"{timestamp}@{authKey}${token}{keyValues}".ToMD5().ToUpperInvariant();
            return value;
        }
        /// <summary>
        /// 获取用户角色
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<Sys_Role> GetUserRoles(string userId)
        {
            // The result is never null: an empty userId, a user with no role links, or links to
            // missing roles all give an empty or shorter list.
            List<Sys_Role>? rsRole = new List<Sys_Role>();
            if (!string.IsNullOrEmpty(userId))
            {
                var access = new SysUserRoleAccess(__dbFactory.KernelFactory.Value.Context);
                var accessForRole = new SysRoleAccess(__dbFactory.KernelFactory.Value.Context);

                var userRoles = access.ListOfUserId(userId);
                if (userRoles == null || userRoles.Count <= 0)
                {
                    return rsRole;
                }
                foreach (var item in userRoles)
                {
                    // Each link is resolved to its role record; links whose role no longer exists
                    // are skipped.
                    var role = accessForRole.Single(item.RoleId);
                    if (role != null)
                    {
                        rsRole.Add(role);
                    }
                }
            }
            return rsRole;
        }
        /// <summary>
        /// 通过用户标记获取权限信息
        /// </summary>
        /// <param name="jwtoken"></param>
        /// <returns></returns>
        public Session GetSession(string jwtoken)
        {
            // Returns null for an empty token, a token the validator cannot turn into a session,
            // or an expired session.
            if (string.IsNullOrEmpty(jwtoken)) return null;

            var resSession = TokenValidator.GetSession(jwtoken);
            if (resSession == null) return null;
            // Time is stored as an integer and turned back into a DateTime through its string
            // form; for example, with Time 30 minutes ago and Timeout 480, 30 is not above 480 and
            // the session stays valid.
            if (((double)(DateTime.Now - FormatUtility.DateTimeFromInt(resSession.Time.ToString())).TotalMinutes) > resSession.Timeout)
            {
               return null;
            }
            // Sliding expiry: each successful read stamps the current time and saves the session,
            // so the idle window restarts from now.
            resSession.Time = FormatUtility.DateTimeToInt(DateTime.Now);
            this._authStorage.SetSession(resSession);
            return resSession;
        }

        /// <summary>
        /// 获取用户资源列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<string> AuthorizeResources(string userId)
        {
            var resList = new List<string>();
            if (!string.IsNullOrEmpty(userId))
            {
                SysUserAccess userAccess = new SysUserAccess(__dbFactory.KernelFactory.Value.Context);
                var user = userAccess.Single(userId);
                // Users with LoginType 1 or 99 get the single entry "*" in place of a resource
                // list, and their roles are not read.
                if (user != null && (user.LoginType == 1 || user.LoginType == 99))
                {
                    return new List<string> { "*"};
                }
                var access = new SysUserRoleAccess(__dbFactory.KernelFactory.Value.Context);
                var accessRole = new SysRoleAccess(__dbFactory.KernelFactory.Value.Context);
                var userRoles = access.ListOfUserId(userId);
                if (userRoles == null || userRoles.Count <= 0)
                {
                    return resList;
                }
                // The result is the union of each role's ResourceIdList in first-seen order; the
                // Contains check drops ids shared by several roles.
                foreach (var item in userRoles)
                {
                    var role = accessRole.Single(item.RoleId);
                    if (role != null)
                    {
                        role.ResourceIdList.ForEach(o => {
                            if (!resList.Contains(o))
                            {
                                resList.Add(o);
                            }
                        });
                    }
                }
            }
            return resList;
        }

        /// <summary>
        /// 进行登录操作
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="ip">IP</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="ser">浏览器属性</param>
        /// <returns></returns>
        public LoginResult Login(string username, string password, string ip, HttpRequestAnalysiser ser, int? timeout = null)
        {
            // Starts as NoMatch, so any path that sets no status reports a mismatch.
            LoginResult lr = new LoginResult() { LoginStatus = LoginStatus.NoMatch }; //初始返回不匹配的

            if (_rules.Count > 0)
            {
                foreach (var rule in _rules)
                {
                    // The first rule that refuses the username and IP ends the call with
                    // ControlError and the rule's message; no rule update and no log row happen in
                    // that case.
                    var ist = rule.Check(username, ip);
                    if (!ist.Item1)
                    {
                        lr.LoginStatus = LoginStatus.ControlError;
                        lr.Message = ist.Item2;
                        return lr;
                    }
                }
            }

            var access = new SysUserAccess(__dbFactory.KernelFactory.Value.Context);
            SysUserRoleAccess accessRole = new SysUserRoleAccess(__dbFactory.KernelFactory.Value.Context);
            // The second argument is passed through as given; the lookup is by login name.
            var user = access.SingleByLoginName(username, 1);
            if (user != null)
            {
                // UserInfo is filled as soon as the login name exists, even when the password
                // check below then fails.
                lr.UserInfo = user;
                // The stored value is compared with the MD5 of the supplied password, ignoring
                // case; an empty stored password never matches.
                if (!string.IsNullOrEmpty(user.Password)
                    && user.Password.Equals(password.ToMD5(), StringComparison.CurrentCultureIgnoreCase))
                {
                    //验证通过
                    //获取绑定的身份列表
                    var userRoles = accessRole.ListOfUserId(user.ID);
                    // A per-call timeout overrides the Timeout property, which Init sets to 480
                    // minutes.
                    int outetime = (timeout.HasValue ? timeout.Value : this.Timeout);
                    var sess = packageSession(user, userRoles, outetime);
                    // "N" format gives 32 hex digits with no hyphens.
                    string authToken = Guid.NewGuid().ToString("N");
                    // The mapping is written before SetSession, so it is stored even when the
                    // session write then reports failure.
                    this._authStorage.SetAuthToken(user.ID, authToken, outetime);//设置用户与会话ID的映射关系
                    // SetSession returns false only for a null session or an empty ClientId.
                    if (SetSession(sess, outetime))  //缓存用户会话数据
                    {
                        // The token carries the packaged session, signed by the generator built
                        // from Host.
                        lr.Token = this.TokenGenerator.GetToken(sess);
                        lr.AuthToken = authToken;
                        lr.Session = sess;
                        lr.Message = "成功";
                        lr.LoginStatus = LoginStatus.Success;
                    }
                    else
                    {
                        lr.Message = "会话创建失败";
                        lr.LoginStatus = LoginStatus.SessionCreateFailed;
                    }
                }
                else
                {
                    lr.Message = "用户名或密码错误";
                    lr.LoginStatus = LoginStatus.NoMatch;
                }
            }
            else
            {
                lr.Message = "用户名或密码错误";
                lr.LoginStatus = LoginStatus.NoMatch;
            }

            // Every non-success status, NoMatch or SessionCreateFailed, is passed to each rule
            // together with the username, the supplied password and the IP.
            if (_rules.Count > 0 && lr.LoginStatus != LoginStatus.Success)
            {
                foreach (var rule in _rules)
                {
                    rule.Update(lr.LoginStatus, username, password, ip);
                }
            }

            SysUserLoginLogAccess sulAccess = new SysUserLoginLogAccess(__dbFactory.KernelFactory.Value.Context);
            // A log row is written on both outcomes: IsSuccess is 1 on success and 2 otherwise. A
            // null ser leaves the IP and location fields null through the null-conditional reads,
            // and UserId is empty when no user matched.
            Sys_UserLoginLog sys_UserLoginLog= new Sys_UserLoginLog()
            {
                Username= username,
                AddTime= DateTime.Now,
                AddId= "system",
                AddName= "system",
                LoginIp= ser?.IP,
                Nation= ser?.IPAddress?.Nation,
                Prov = ser?.IPAddress?.Prov,
                City=ser?.IPAddress?.City,
                Address=ser?.IPAddress?.Address,
                IsSuccess= lr.LoginStatus==LoginStatus.Success?1:2,
                Message= lr.Message,
                UserId=user?.ID??""
            };
            sulAccess.Insert(sys_UserLoginLog);

            return lr;
        }

        /// <summary>
        /// Signs in by user id with no password check: any existing id gets a session. The rules
        /// are checked and updated with the id in place of a username.
        /// </summary>
        public LoginResult LoginByUserId(string userId, string ip, HttpRequestAnalysiser ser, int? timeout = null)
        {
            LoginResult lr = new LoginResult() { LoginStatus = LoginStatus.NoMatch }; //初始返回不匹配的

            if (_rules.Count > 0)
            {
                foreach (var rule in _rules)
                {
                    var ist = rule.Check(userId, ip);
                    if (!ist.Item1)
                    {
                        lr.LoginStatus = LoginStatus.ControlError;
                        lr.Message = ist.Item2;
                        return lr;
                    }
                }
            }

            var access = new SysUserAccess(__dbFactory.KernelFactory.Value.Context);
            SysUserRoleAccess accessRole = new SysUserRoleAccess(__dbFactory.KernelFactory.Value.Context);
            // Unlike Login, the lookup is by id alone with no extra filter argument.
            var user = access.Single(userId);
            if (user != null)
            {
                ////验证通过
                ////获取绑定的身份列表
                var userRoles = accessRole.ListOfUserId(user.ID);
                // Defaults to the Timeout property; a supplied timeout replaces it.
                int outetime = this.Timeout;
                if (timeout.HasValue)//使用自定义超时
                {
                    outetime = timeout.Value;
                }
                var sess = packageSession(user, userRoles, outetime);

                string authToken = Guid.NewGuid().ToString("N");
                this._authStorage.SetAuthToken(user.ID, authToken, outetime);//设置用户与会话ID的映射关系
                if (SetSession(sess, outetime))  //缓存用户会话数据
                {
                    lr.Token = this.TokenGenerator.GetToken(sess);
                    lr.Message = "成功";
                    lr.AuthToken = authToken;
                    lr.LoginStatus = LoginStatus.Success;
                    lr.Session = sess;
                }
                else
                {
                    lr.Message = "会话创建失败";
                    lr.LoginStatus = LoginStatus.SessionCreateFailed;
                }
            }
            else
            {
                // An unknown id gives MissInfo rather than NoMatch.
                lr.Message = "用户不存在";
                lr.LoginStatus = LoginStatus.MissInfo;
            }
            if (_rules.Count > 0 && lr.LoginStatus != LoginStatus.Success)
            {
                foreach (var rule in _rules)
                {
                    // Rules receive an empty string as the credential, since no password is
                    // involved.
                    rule.Update(lr.LoginStatus, userId, "", ip);
                }
            }

            SysUserLoginLogAccess sulAccess = new SysUserLoginLogAccess(__dbFactory.KernelFactory.Value.Context);
            // Here ser and ser.IPAddress are read without null checks, so callers must supply
            // both.
            Sys_UserLoginLog sys_UserLoginLog = new Sys_UserLoginLog()
            {
                Username = user?.LoginName??"",
                AddTime = DateTime.Now,
                AddId = "system",
                AddName = "system",
                LoginIp = ser.IP,
                Nation = ser.IPAddress.Nation,
                Prov = ser.IPAddress.Prov,
                City = ser.IPAddress.City,
                Address = ser.IPAddress.Address,
                IsSuccess = lr.LoginStatus == LoginStatus.Success ? 1 : 2,
                Message = lr.Message,
                UserId=lr.Session?.UserId??""
            };
            sulAccess.Insert(sys_UserLoginLog);
            return lr;
        }

        /// <summary>
        /// 第三方登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="openId"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public LoginResult ThirdPartyLogin( string username, string openId, string ip, HttpRequestAnalysiser ser, string thirdPartyType = "wx",  int? timeout = null)
        {
            // Signs in by login name alone; openId and thirdPartyType are used only in the
            // credential string given to the rules on failure.
            LoginResult lr = new LoginResult() { LoginStatus = LoginStatus.NoMatch }; //初始返回不匹配的

            if (_rules.Count > 0)
            {
                foreach (var rule in _rules)
                {
                    var ist = rule.Check(username, ip);
                    if (!ist.Item1)
                    {
                        lr.LoginStatus = LoginStatus.ControlError;
                        lr.Message = ist.Item2;
                        return lr;
                    }
                }
            }

            var access = new SysUserAccess(__dbFactory.KernelFactory.Value.Context);
            var accessRole = new SysUserRoleAccess(__dbFactory.KernelFactory.Value.Context);
            // Uses the same lookup as Login, but without any password comparison.
            var user = access.SingleByLoginName(username, 1);
            if (user != null)
            {
                ////验证通过
                ////获取绑定的身份列表
                var userRoles = accessRole.ListOfUserId(user.ID);
                int outetime = this.Timeout;
                if (timeout.HasValue)  //使用自定义超时
                {
                    outetime = timeout.Value;
                }
                // The auth token is generated before the session is built; the two steps do not
                // depend on each other.
                string authToken = Guid.NewGuid().ToString("N");
                var sess = packageSession(user, userRoles, outetime);
                this._authStorage.SetAuthToken(user.ID, authToken,outetime);//设置用户与会话ID的映射关系
                 if (SetSession(sess, outetime))  //缓存用户会话数据
                {
                    lr.Token = this.TokenGenerator.GetToken(sess);
                    lr.AuthToken = authToken;
                    lr.Message = "成功";
                    lr.LoginStatus = LoginStatus.Success;
                    lr.Session = sess;
                }
                else
                {
                    lr.Message = "会话创建失败";
                    lr.LoginStatus = LoginStatus.SessionCreateFailed;
                }
            }
            else
            {
                lr.Message = "用户名不存在";
                lr.LoginStatus = LoginStatus.MissInfo;
            }
            // Unlike the other paths, failures here only update the rules and write no log row,
            // and only a successful login is logged.
            if (lr.LoginStatus != LoginStatus.Success)
            {
                if (_rules.Count > 0)
                {
                    foreach (var rule in _rules)
                    {
                        // The credential passed to the rules is type and openId joined by a colon,
                        // for example "wx:abc" with the default type.
                        rule.Update(lr.LoginStatus, username, thirdPartyType + ":" + openId, ip);
                    }
                }
            }
            else
            {
                SysUserLoginLogAccess sulAccess = new SysUserLoginLogAccess(__dbFactory.KernelFactory.Value.Context);
                Sys_UserLoginLog sys_UserLoginLog = new Sys_UserLoginLog()
                {
                    Username = username,
                    AddTime = DateTime.Now,
                    AddId = "system",
                    AddName = "system",
                    IsSuccess = lr.LoginStatus == LoginStatus.Success ? 1 : 2,
                    Message = lr.Message,
                    UserId = lr.Session.UserId
                };
                // With no request info, LoginIp is empty and the location fields stay unset; with
                // request info but no IPAddress, the location fields become empty strings.
                if (ser != null)
                {
                    sys_UserLoginLog.LoginIp = ser.IP;

                    // 检查IPAddress是否为null，如果为null，则为其提供默认值
                    if (ser.IPAddress != null)
                    {
                        sys_UserLoginLog.Nation = ser.IPAddress.Nation;
                        sys_UserLoginLog.Prov = ser.IPAddress.Prov;
                        sys_UserLoginLog.City = ser.IPAddress.City;
                        sys_UserLoginLog.Address = ser.IPAddress.Address;
                    }
                    else
                    {
                        // 提供默认值
                        sys_UserLoginLog.Nation = "";
                        sys_UserLoginLog.Prov = "";
                        sys_UserLoginLog.City = "";
                        sys_UserLoginLog.Address = "";
                    }
                }
                else
                {
                    sys_UserLoginLog.LoginIp = "";
                }

                sulAccess.Insert(sys_UserLoginLog);
            }
            return lr;
        }
        /// <summary>
        /// 封装会话对象
        /// </summary>
        /// <param name="user"></param>
        /// <param name="userRoles"></param>
        /// <returns></returns>
        private Session packageSession(Sys_User user, List<Sys_UserRole> userRoles, int timeout)
        {
            // Every sign-in (by password, by user id, third party) builds its session here.
            new Core.Service.UserService(_redisFactory, __dbFactory).ChangeUserLoginTime(user.ID, DateTime.Now, user);
            // Before the session is built, the user's login time is recorded through UserService
            // (the call above).
            Int32 clientId;
            // ClientId is the next value from GlobalIndexGenerator as a string. The int's text is
            // never empty, so SetSession's ClientId check accepts it.
            GlobalIndexGenerator.TryGetNext(out clientId);
            var sess = new Session()
            {
                AppId = "",
                Time = FormatUtility.DateTimeToInt(DateTime.Now),
                DisplayName = user.DisplayName,
                Sex = (!string.IsNullOrEmpty(user.Sex)) ?(user.Sex =="男"? 1:2) : 1,
                Status = 1,
                Timeout = timeout,
                ClientId = clientId.ToString(),
                UserId = user.ID,
                Username = user.LoginName,
            };
            // LoginType 0, 1 or 99 becomes a one-element UserType list; any other value leaves
            // UserType as Session creates it.
            switch (user.LoginType)
            {
                case 0:
                    sess.UserType = new List<int> { 0 };
                    break;
                case 1:
                    sess.UserType = new List<int> { 1 };
                    break;
                case 99:
                    sess.UserType = new List<int> { 99 };
                    break;
            }

            var mobile = user.HandleTel;
            // The phone number and job number travel in Data so that token holders can read them
            // without a user lookup.
            sess.Data.Add("HandleTel", mobile);
            sess.Data.Add("JobNumber", user.JobNumber);
            sess.Time = FormatUtility.DateTimeToInt(DateTime.Now);
            sess.Scope = "";

            // LoginType 99 gets the single role "*", and its linked roles are not added; other
            // types get one entry per linked RoleId. AuthorizeResources, by contrast, treats both
            // 1 and 99 as all-access.
            if (user.LoginType == 99) 
            {
                sess.Roles.Add("*");
            }
            else if (userRoles != null && userRoles.Count > 0)  //如果存在角色关联
            {
                foreach (var item in userRoles)
                {
                    sess.Roles.Add(item.RoleId);
                }
            }
            return sess;
        }

        /// <summary>
        /// 注销会话
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="clientId">设备ID</param>
        public void AbandonSession(string userid, string clientId)
        {
            // Removal is handed to session storage, keyed by user id and client id.
            this._authStorage.AbandonSession(userid, clientId);
        }

        /// <summary>
        /// 设置会话
        /// </summary>
        /// <param name="upSession"></param>
        /// <returns></returns>
        public bool SetSession(Session upSession, int? timeout = null)
        {
            // A null session or one without a ClientId is refused before storage is touched;
            // otherwise the session is written and true is returned.
            if (upSession == null || string.IsNullOrEmpty(upSession.ClientId)) return false;
            this._authStorage.SetSession(upSession);
            return true;
        }
        /// <summary>
        /// 分页获取当前中心有效的会话列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="kw"></param>
        /// <param name="statusList"></param>
        /// <returns></returns>
        public List<Session> PageSessionList(PageInfo pi, string kw, List<int> statusList)
        {
            // Paging, keyword and status filtering are all done by session storage.
            return this._authStorage.PageSessionList(pi, kw, statusList);
        }

        public string GetAuthoToken(string userId) 
        {
            // Returns the mapping that the login paths store through SetAuthToken for this user.
            return this._authStorage.GetAuthToken(userId);
        }

    }
}
