/*
 * Gathers the account and access administration calls on one service: users and their extension
 * info, third-party login bindings, user-role links, app users, activity logs, organisations and
 * their memberships, and roles. No member keeps state. Each call builds fresh access objects over
 * DBFactory.KernelFactory.Value.Context, so all of them share that one context. Queries pass their
 * arguments straight through. Changes load the stored row, copy selected fields onto it, usually
 * run RenderEBUI or RenderEBII with the caller's EntityBase, then write it and wrap the outcome in
 * an AnyDTO via OutSuccess, OutError or AnyDTO.Success. Several methods take comma-separated id
 * strings and split them before use.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.Service
{
	/// <summary>
	/// Declares no fields of its own, so a single instance can serve any number of calls; all
	/// persistent state lives behind the database factory held by BaseService.
	/// </summary>
	public class UserService : BaseService
	{
		/// <summary>
		/// Both factories go to BaseService. No member of this class reads the Redis provider
		/// factory; every method reaches data through DBFactory.
		/// </summary>
		public UserService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
		{
		}

		#region 用户基本信息
		/// <summary>
		/// 指定Id查询用户
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Sys_User GetUserById(string id)
		{
			// Every accessor in this class is built the same way, over the kernel context reached
			// through the Lazy-style Value. Whatever Single returns for an unknown id is handed
			// back unchanged, with no null check here.
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.Single(id);
		}

		/// <summary>
		/// 查询超级管理员
		/// </summary>
		/// <returns></returns>
		public Sys_User SingleBySupperAdmin()
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.SingleBySupperAdmin();
		}

		/// <summary>
		/// 查询指定Id的用户列表
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public List<Sys_User> GetUserByIds(string[] ids)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.ListByIds(ids);
		}

		/// <summary>
		/// 查询系统的用户列表
		/// </summary>
		/// <param name="status">用户状态</param>
		/// <param name="loginType">登录类型</param>
		/// <returns></returns>
		public List<Sys_User> GetAllUsers(int? status = null, int? loginType = null)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// A null status or null loginType is passed on as null; whether that means no filter
			// is decided inside SysUserAccess.List.
			return access.List(status, loginType);
		}

		/// <summary>
		/// 查询系统的用户列表 
		/// </summary>
		/// <param name="ids"></param>
		/// <param name="status"></param>
		/// <param name="loginType"></param>
		/// <returns></returns>
		public List<Sys_User> GetAllUsers(string[] ids, int? status = null, int? loginType = null)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.List(ids, status, loginType);
		}

		/// <summary>
		/// 查询指定登录名的用户
		/// </summary>
		/// <param name="username"></param>
		/// <returns></returns>
		public Sys_User GetUserByLoginName(string username)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// The second argument is fixed at 1, so every lookup made through this method passes
			// that same value alongside the login name.
			return access.SingleByLoginName(username, 1);
		}

		/// <summary>
		/// 查询指定昵称的用户
		/// </summary>
		/// <param name="nickName"></param>
		/// <returns></returns>
		public Sys_User GetUserByNickName(string nickName)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.SingleByNickname(nickName);
		}

		/// <summary>
		/// 查询指定Key的用户
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public Sys_User GetUserByKey(string key)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.SingleByKey(key);
		}

		/// <summary>
		/// 查询用户列表
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="status">null状态将被忽略</param>
		/// <param name="kw"></param>
		/// <param name="exceptUserIds"></param>
		/// <returns></returns>
		public List<Sys_User> PageUserList(PageInfo pi, int? status, string kw, string[] exceptUserIds = null, string[] userIds = null)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// Both id arrays reach PageUsers as given. PageUserListOfRoleOrOrgan relies on userIds
			// to narrow the page to a chosen set of users.
			return access.PageUsers(pi, status, kw, exceptUserIds, userIds);
		}

		/// <summary>
		/// 查询角色、组织下的用户列表：roleId、organId为空时不按其过滤
		/// </summary>
		public List<Sys_User> PageUserListOfRoleOrOrgan(PageInfo pi, int? status, string kw, string roleId, string organId)
		{
			// The role's users and the organisation's users go into one list, so both filters add
			// rather than intersect, and a user in both appears twice. Example: role users [a, b]
			// and organisation user [c] give [a, b, c].
			var userIds = new List<string>();
			if (!string.IsNullOrEmpty(roleId)) userIds.AddRange(GetUserRoleListOfRole(roleId).Select(w => w.UserId));
			if (!string.IsNullOrEmpty(organId)) userIds.AddRange(GetUserOrganListOfOrgan(organId).Select(w => w.UserId));
			// A role or organisation without users gives an empty page (an empty id list would mean no filter).
			return (!string.IsNullOrEmpty(roleId) || !string.IsNullOrEmpty(organId)) && userIds.Count == 0
				? new List<Sys_User>()
				: PageUserList(pi, status, kw, null, userIds.ToArray());
		}

		/// <summary>
		/// 查询启用的用户列表
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="kw"></param>
		/// <returns></returns>
		public List<Sys_User> PageUsedUsers(PageInfo pi, string kw)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.PageUsersofEnabled(pi, kw);
		}

		/// <summary>
		/// 新增用户
		/// </summary>
		/// <param name="model">登录名不可为空</param>
		/// <returns></returns>
		public AnyDTO<Sys_User> AddUser(Sys_User model, int jobNumberInit = 10000)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// The duplicate login-name check runs before model is touched, so a rejected call
			// leaves the caller's object as it was and inserts nothing.
			if (access.CheckLoginName(model.LoginName))
			{
				return OutError<Sys_User>("已存在的账户");
			}
			// The plain password on the caller's own object is replaced by its ToMD5 form, so
			// after the call model.Password no longer holds the text the caller sent.
			model.Password = model.Password.ToMD5();
			if (string.IsNullOrEmpty(model.DisplayName))
			{
				model.DisplayName = "新员工";
			}
			// A blank JobNumber is drawn from the named counter "JobNumber", with jobNumberInit
			// (10000 by default) as the start value and 1 as the step. A JobNumber the caller
			// supplies is stored as given; IsExistsUserJobNumber is the separate check for it.
			var tableName = "JobNumber";
			if (string.IsNullOrEmpty(model.JobNumber))
			{
				model.JobNumber = (DBFactory.KernelFactory.Value.Context.GetNextIncrement(tableName, jobNumberInit, 1)).ToString();
			}
			// Insert runs only after every default has been filled in, so the model returned in
			// the success result carries the values that were stored.
			access.Insert(model);
			return OutSuccess<Sys_User>("新增成功", model);
		}

		/// <summary>
		/// 工号重复
		/// </summary>
		/// <param name="jobNumber"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool IsExistsUserJobNumber(string jobNumber, string id = "")
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.HasUserOfJobNumber(jobNumber, id);
		}

		/// <summary>
		/// 修改用户
		/// </summary>
		/// <param name="model"></param>
		/// <param name="isChangePw">是否修改密码</param>
		/// <param name="isLogicalDataAreaUpdate"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User> UpdateUser(Sys_User model, bool isChangePw = false, bool isLogicalDataAreaUpdate = false)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// Only the fields assigned below are copied from model onto the stored row. LoginName,
			// Status, Avatar and the timestamps keep their stored values whatever model holds.
			var mod = access.Single(model.ID);
			if (mod != null)
			{
				mod.DisplayName = model.DisplayName;
				mod.Email = model.Email;
				mod.HandleTel = model.HandleTel;
				mod.JobNumber = model.JobNumber;
				// A stored LoginType of 99 is never overwritten from model; any other stored value
				// is replaced by model.LoginType.
				if (mod.LoginType != 99)
				{
					mod.LoginType = model.LoginType;
				}
				// model.Password counts only when isChangePw is true. It is then taken as plain
				// text, stored as its ToMD5 form, and LastUpdatePWDTime is set to local
				// DateTime.Now. Otherwise model.Password is ignored.
				if (isChangePw)
				{
					mod.Password = model.Password.ToMD5();
					mod.LastUpdatePWDTime = DateTime.Now;
				}
				mod.Sex = model.Sex;
				mod.UserOrder = model.UserOrder;
				// The data-area ids and area paths move together and only when asked. A profile
				// edit that sends these two fields empty therefore cannot clear them.
				if (isLogicalDataAreaUpdate)
				{
					mod.LogicalDataAreaIds = model.LogicalDataAreaIds;
					mod.ActualAreaPaths = model.ActualAreaPaths;
				}
				//更新操作日志
				RenderEBUI(mod, model);
				// RenderEBUI receives both the stored row and model before Update, so whatever it
				// sets on mod is part of this one write.
				access.Update(mod);
				return OutSuccess<Sys_User>("更新成功", mod);
			}
			return OutError<Sys_User>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除多个用户
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public AnyDTO DeleteMultipleUser(string[] ids)
		{
			// Ids are handled one at a time. Unknown ids, and users whose LoginType is 1, are
			// passed over without notice. The result is success whatever was removed, so it does
			// not say how many users went.
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var userInfoAccess = new SysUserInfoAccess(DBFactory.KernelFactory.Value.Context);

			foreach (var id in ids)
			{
				var user = access.Single(id);
				if (user != null)
				{
					if (user.LoginType != 1)
					{
						// The role links and the extension row are removed before the user row
						// itself. [user.ID] is a one-element array, because both DelOfUser forms
						// used here take a list of users.
						urAccess.DelOfUser([user.ID]);
						userInfoAccess.DelOfUser([user.ID]);
						access.Delete(user.ID);
					}
				}
			}
			return AnyDTO.Success("删除成功");
		}

		/// <summary>
		/// 复制用户
		/// </summary>
		/// <param name="id"></param>
		/// <param name="pre">登录名的前缀字符串</param>
		/// <returns></returns>
		public AnyDTO<Sys_User> CopyUser(string id, string pre, string addId, string addName)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var infoAccess = new SysUserInfoAccess(DBFactory.KernelFactory.Value.Context);
			var uraccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);

			// An unknown source id returns an error and writes nothing. Otherwise the source user,
			// its extension row and its role links are all read before any insert.
			var user = access.Single(id);
			if (user != null)
			{
				var userInfo = infoAccess.SingleByUserId(id);
				var roleOfUserList = uraccess.ListOfUserId(id);
				//插入
				var new_user = new Sys_User()
				{
					AddId = addId,
					AddName = addName,
					AddTime = DateTime.Now,
					LoginName = pre + user.LoginName,
					Avatar = user.Avatar,
					DisplayName = user.DisplayName,
					Email = user.Email,
					HandleTel = user.HandleTel,
					// A random password, as a reset gives; the admin resets it on the copy's page to
					// learn one.
					Password = Guid.NewGuid().ToString().Substring(0, 8).ToMD5(),
					Sex = user.Sex,
					Status = user.Status,
					UserOrder = user.UserOrder,
				};
				// The copy takes only the fields set above. JobNumber, LoginType, data areas and
				// login times are not copied. The copy's login name is pre plus the source name,
				// e.g. "c_" and "alice" give "c_alice". Both checks below require new_user.ID to
				// be set after this insert; if it is null, only the user row is written.
				access.Insert(new_user);
				if (new_user.ID != null && userInfo != null)
				{
					var info_user = new Sys_UserInfo()
					{
						AddId = addId,
						AddName = addName,
						AddTime = DateTime.Now,
						UserId = new_user.ID,
						Address = userInfo.Address,
						Birthday = userInfo.Birthday,
						Degree = userInfo.Degree,
						DoorNumber = userInfo.DoorNumber,
						Duty = userInfo.Duty,
						Fax = userInfo.Fax,
						IdCard = userInfo.IdCard,
						Phone = userInfo.Phone,
						PhoneShortNum = userInfo.PhoneShortNum,
						QQ = userInfo.QQ,
						School = userInfo.School,
					};
					// The copied extension row belongs to the new user through UserId and is
					// stamped with the caller's add id, name and time, not the source's.
					infoAccess.Insert(info_user);
				}
				if (new_user.ID != null)
				{
					// Each source role link becomes a new link carrying only UserId and RoleId. If
					// ListOfUserId returned null, the null-conditional call skips this step and
					// the copy gets no roles.
					roleOfUserList?.ForEach(p =>
					{
						var newUserRole = new Sys_UserRole()
						{
							UserId = new_user.ID,
							RoleId = p.RoleId
						};
						uraccess.Insert(newUserRole);
					});
				}
				return OutSuccess<Sys_User>("新增成功", new_user);
			}
			return OutError<Sys_User>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 改变用户的状态
		/// </summary>
		/// <param name="id"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User> ChangeUserStatus(string id, int status, EntityBase model)
		{
			// As in ChangeUserPassword and DeleteMultipleUser, users with LoginType 1 are refused.
			// status is stored exactly as passed, with no range check.
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = access.Single(id);
			if (user != null)
			{
				if (user.LoginType == 1)
				{
					return OutError<Sys_User>("当前授权信息存在可疑性，无法完成当前操作");
				}
				user.Status = status;
				RenderEBUI(user, model);
				access.Update(user);
				return OutSuccess<Sys_User>("更新成功", user);
			}
			return OutError<Sys_User>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 变更用户的密码
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User> ChangeUserPassword(string id, EntityBase model)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = access.Single(id);
			if (user != null)
			{
				if (user.LoginType == 1)
				{
					return OutError<Sys_User>("当前授权信息存在可疑性，无法完成当前操作");
				}
				//生成随机数
				var rnd = Guid.NewGuid().ToString().Substring(0, 8);
				// rnd is the first 8 characters of a new GUID's text form, i.e. 8 hex digits such
				// as "3f2a9c1e". Only its ToMD5 form is stored. The plain value appears only in
				// the success message, so that message is the one place a caller can read the new
				// password.
				user.Password = rnd.ToMD5();
				// The password time is cleared to null here, whereas UpdateUser with isChangePw
				// sets it to the current time.
				user.LastUpdatePWDTime = null;
				//更新操作日志
				RenderEBUI(user, model);
				access.Update(user);
				return OutSuccess<Sys_User>("用户密码已重置为:" + rnd, user);
			}
			return OutError<Sys_User>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 变更用户的最后登录时间
		/// </summary>
		/// <param name="id"></param>
		/// <param name="loginTime"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User> ChangeUserLoginTime(string id, DateTime loginTime, EntityBase model)
		{
			var access = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = access.Single(id);
			if (user != null)
			{
				// This method has no LoginType check, so the login time of any existing user can
				// be set; loginTime is stored as passed.
				user.LastLoginTime = loginTime;
				//更新操作日志
				RenderEBUI(user, model);
				access.Update(user);
				return OutSuccess<Sys_User>("更新成功", user);
			}
			return OutError<Sys_User>("记录不存在，或者已被删除");
		}
		#endregion
		#region 用户扩展信息
		/// <summary>
		/// 查询用户的扩展信息
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public Sys_UserInfo SingleUserInfoByUserId(string userId)
		{
			var access = new SysUserInfoAccess(DBFactory.KernelFactory.Value.Context);
			return access.SingleByUserId(userId);
		}

		/// <summary>
		/// 新增用户的扩展信息
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_UserInfo> AddUserInfo(Sys_UserInfo model)
		{
			var access = new SysUserInfoAccess(DBFactory.KernelFactory.Value.Context);
			// This keeps at most one extension row per user. If SingleByUserId already finds a row
			// for model.UserId, nothing is inserted and an error returns.
			if (access.SingleByUserId(model.UserId) == null)
			{
				access.Insert(model);
				return OutSuccess<Sys_UserInfo>("新增成功", model);
			}
			return OutError<Sys_UserInfo>("已存在的");
		}

		/// <summary>
		/// 更新用户的扩展信息
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_UserInfo> UpdateUserInfo(Sys_UserInfo model)
		{
			var access = new SysUserInfoAccess(DBFactory.KernelFactory.Value.Context);
			// The row is found by the extension row's own ID, not by UserId. UserId is not copied,
			// so an update can never move the row to another user.
			var mod = access.Single(model.ID);
			if (mod != null)
			{
				mod.Address = model.Address;
				mod.Birthday = model.Birthday;
				mod.Degree = model.Degree;
				mod.DoorNumber = model.DoorNumber;
				mod.Duty = model.Duty;
				mod.Fax = model.Fax;
				mod.IdCard = model.IdCard;
				mod.Phone = model.Phone;
				mod.PhoneShortNum = model.PhoneShortNum;
				mod.QQ = model.QQ;
				mod.School = model.School;
				//更新操作日志
				RenderEBUI(mod, model);
				access.Update(mod);
				return OutSuccess<Sys_UserInfo>("更新成功", mod);
			}
			return OutError<Sys_UserInfo>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 插入用户的三方登录信息
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User_ThirdParty> AddThirdPartyInfo(Sys_User_ThirdParty model)
		{
			var access = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			// The duplicate check passes model.UserId and model.ThirdpartyType to Single;
			// model.OpenID is not part of it.
			if (access.Single(model.UserId, model.ThirdpartyType, "") == null)
			{
				access.Insert(model);
				return OutSuccess<Sys_User_ThirdParty>("新增成功", model);
			}
			return OutError<Sys_User_ThirdParty>("已存在的");
		}

		/// <summary>
		/// 更新用户的三方登录信息
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_User_ThirdParty> UpdateThirdPartyInfo(Sys_User_ThirdParty model)
		{
			var access = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			// Only OpenID, the third-party app id, Status and NickName are copied. UserId and
			// ThirdpartyType keep their stored values.
			var mod = access.Single(model.ID);
			if (mod != null)
			{
				mod.OpenID = model.OpenID;
				mod.ThirdPartyAppId = model.ThirdPartyAppId;
				mod.Status = model.Status;
				mod.NickName = model.NickName;
				//更新操作日志
				RenderEBUI(mod, model);
				access.Update(mod);
				return OutSuccess<Sys_User_ThirdParty>("更新成功", mod);
			}
			return OutError<Sys_User_ThirdParty>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除用户的第三方登录信息
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public AnyDTO DeleteThirdPartyInfo(string userId, string[] ids)
		{
			// Only ids the user owns are kept, e.g. owned [b1, b2] and ids [b2, x9] give [b2]. An
			// empty result still reports success. ids must not be null, since LINQ Intersect
			// throws on a null second sequence.
			var access = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			// Only the user's own bindings are deleted; ids of other users' bindings are passed over.
			access.MultipleDelete(access.GetAllByUserId(userId).Select(t => t.ID).Intersect(ids).ToArray());
			return AnyDTO.Success("删除成功");
		}

		/// <summary>
		/// 用户的授权服务应用列表
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public AnyDTO ThirdPartyList(string userId, string appId)
		{
			// The display name and the role text come from the user and from the app roles, not
			// from the binding, so every row repeats them. E.g. two bindings and app roles A and B
			// give two rows, each with Roles "A,B". userInfo is read inside the projection, so it
			// must be non-null whenever the user has any binding.
			var thirdPartyAccess = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			var simpleList = thirdPartyAccess.GetAllByUserId(userId);
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var userInfo = userAccess.Single(userId);
			var roleAccess = new AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
			var roleList = roleAccess.GetListByUserId(appId, userId);
			var roleIdList = roleList.Select(t => t.RoleID).ToArray();
			var appRoleAccess = new AppRoleAccess(DBFactory.KernelFactory.Value.Context);
			var appRoles = appRoleAccess.GetListById(roleIdList);
			var list = simpleList.Select(t => new
			{
				ID = t.ID,
				ThirdpartyType = t.ThirdpartyType == "wx" ? "微信" : "其他",
				AddTime = t.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
				DisplayName = userInfo.DisplayName,
				Roles = string.Join(",", appRoles.Select(c => c.Name))
			}
				).ToList();
			// No PageInfo is applied, so Pager.Total is simply the number of rows in this list,
			// i.e. the user's binding count.
			var api = new
			{
				Pager = new
				{
					Total = list.Count
				},
				Results = list
			};
			return AnyDTO.Success("操作成功", api);
		}

		/// <summary>
		/// 查询指定第三方登录信息
		/// </summary>
		/// <param name="thirdpartyType"></param>
		/// <param name="userId"></param>
		/// <returns></returns>
		public Sys_User_ThirdParty SingleThirdParty(string thirdpartyType, string userId, string openId)
		{
			var access = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			return access.Single(userId, thirdpartyType, openId);
		}

		/// <summary>
		/// 查询指定第三方登录信息列表
		/// </summary>
		/// <param name="thirdpartyType"></param>
		/// <param name="userIds"></param>
		/// <returns></returns>
		public List<Sys_User_ThirdParty> ListThirdParty(string thirdpartyType, string[] userIds)
		{
			var access = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
			// The argument order is swapped for the access call: GetAllByUserId takes the ids
			// first and the type second.
			return access.GetAllByUserId(userIds, thirdpartyType);
		}
		#endregion
		#region 用户角色关系表

		/// <summary>
		/// 查询当前用户已授权的角色项
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<Sys_UserRole> GetRolesOfUser(string userId)
		{
			var access = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			return access.ListOfUserId(userId);
		}

		/// <summary>
		/// 查询用户实际的角色列表
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<Sys_Role> GetRoleListByUserId(string userId)
		{
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var roleAccess = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			// This takes two steps. The user's link rows give the role ids, then ListByIds loads
			// those roles in a single call.
			var roleIds = urAccess.ListOfUserId(userId).Select(p => p.RoleId).ToArray();
			return roleAccess.ListByIds(roleIds);
		}

		/// <summary>
		/// 查询用户所属角色的资源列表
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<Sys_Menu> GetResourcesOfUser(string userId)
		{
			// This merges the menu resources of all the user's roles, keeping first-seen order and
			// dropping repeats by ID. E.g. roles with [m1, m2] and [m2, m3] give m1, m2, m3. Each
			// role and each resource is a separate Single query, so the query count grows with
			// roles times resources.
			var resList = new List<Sys_Menu>();
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var roleAccess = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var resAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
			var roleOfUserList = urAccess.ListOfUserId(userId);
			if (roleOfUserList != null && roleOfUserList.Count > 0)
			{
				Sys_Role role;
				Sys_Menu res;
				foreach (var urItem in roleOfUserList)
				{
					// A link to a role that no longer exists is skipped rather than failing, and
					// the same holds for missing resources further down.
					role = roleAccess.Single(urItem.RoleId);
					if (role != null)
					{
						foreach (var resId in role.ResourceIdList)
						{
							res = resAccess.Single(resId);
							if (res != null)
							{
								// The repeat check scans resList on every candidate, so the merge
								// costs grow with the square of the resource count.
								if (resList.Count(o => o.ID == resId) == 0)
								{
									resList.Add(res);
								}
							}
						}
					}
				}
			}
			return resList;
		}

		/// <summary>
		/// 设置用户
		/// </summary>
		/// <param name="id"></param>
		/// <param name="roleIds"></param>
		/// <returns></returns>
		public AnyDTO SetUserRole(string id, string roleIds, EntityBase model)
		{
			// roleIds must be non-null, because it is split before the user is checked. Each piece
			// gets a link only if none exists yet, so repeating a call adds nothing. Existing
			// links not named are kept, since this method only adds. Pieces are not trimmed, so
			// "r1, r2" gives " r2".
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			var roleIdList = roleIds.Split(',');
			if (user != null)
			{
				foreach (var roleId in roleIdList)
				{
					var mod = urAccess.SingleByUserIdAndRoleId(id, roleId);
					if (mod == null)
					{
						mod = new Sys_UserRole()
						{
							UserId = id,
							RoleId = roleId,
						};
						// RenderEBII stamps each new link with insert details from model before
						// the insert; links that already exist are left untouched.
						RenderEBII(mod, model);//插入操作日志
						urAccess.Insert(mod);
					}
				}
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 取消用户角色
		/// </summary>
		/// <param name="id"></param>
		/// <param name="roleIds"></param>
		/// <returns></returns>
		public AnyDTO UnSetUserRole(string id, string roleIds)
		{
			// The split again runs before the user check, so roleIds must be non-null. Only the
			// named links of this user are removed, through the two-argument DelOfUser.
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			var roleIdList = roleIds.Split(',');
			if (user != null)
			{
				urAccess.DelOfUser(id, roleIdList);
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}
		#endregion
		#region 用户应用关系表
		/// <summary>
		/// 查询添加此应用的用户
		/// </summary>
		/// <param name="appId"></param>
		/// <returns></returns>
		public List<object> AppUserSelect(string appId)
		{
			// The user ids linked to the app are filtered through List(ids, 1, 0), i.e. status 1
			// and loginType 0. Each match is projected to an anonymous ID and Name, with Name
			// taken from DisplayName, then returned as object.
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var appUserAccess = new AppUserAccess(DBFactory.KernelFactory.Value.Context);
			var ids = appUserAccess.GetListByAppId(appId).Select(t => t.UserID).ToArray();
			var list = userAccess.List(ids, 1, 0).Select(t => new
			{
				ID = t.ID,
				Name = t.DisplayName,
			}).ToList();

			return list.ToList<object>();
		}
		#endregion
		#region 用户操作日志表
		/// <summary>
		/// 查询指定ID的用户操作日志
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Sys_UserActLog SingleSysUserActLog(string id)
		{
			var access = new SysUserActLogAccess(DBFactory.KernelFactory.Value.Context);
			return access.Single(id);
		}

		/// <summary>
		/// 查询指定模块表的用户操作日志
		/// </summary>
		/// <param name="module"></param>
		/// <param name="table"></param>
		/// <param name="userid"></param>
		/// <returns></returns>
		public List<Sys_UserActLog> GetSysUserActLogList(string module, string table, string userid)
		{
			var access = new SysUserActLogAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetUserActLogs(module, table, userid);
		}

		/// <summary>
		/// 新增一个操作日志
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_UserActLog> AddSysUserActLog(Sys_UserActLog model)
		{
			var access = new SysUserActLogAccess(DBFactory.KernelFactory.Value.Context);
			// The log row is inserted without any check, and the same model object is returned in
			// the success result.
			access.Insert(model);
			return OutSuccess<Sys_UserActLog>("新增成功", model);
		}
		#endregion
		#region 服务域机构
		/// <summary>
		/// 查询机构
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public SSO_Organization SingleOrgan(string id)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.Single(id);
		}

		/// <summary>
		/// 查询机构
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public SSO_Organization SingleOrganByOrganNO(string code)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.SingleOrganByOrganNO(code);
		}

		/// <summary>
		/// 查询机构列表
		/// </summary>
		/// <returns></returns>
		public List<SSO_Organization> GetOrganList()
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetOrganList();
		}

		/// <summary>
		/// 分页查询机构列表
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="kw"></param>
		/// <returns></returns>
		public List<SSO_Organization> GetPageOrganList(PageInfo pi, string kw)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetPageOrganList(pi, kw);
		}

		/// <summary>
		/// 新增机构
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<SSO_Organization> AddOrgan(SSO_Organization model)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			// The duplicate check passes both Name and ParentId, so whether a name may repeat
			// depends on its parent as well.
			if (access.HasOrganOfNameAndParent(model.Name, model.ParentId))
			{
				return OutError<SSO_Organization>("已存在的名称");
			}
			// A blank OrganNO is drawn from the counter "OrganizationSN", starting at 100 with
			// step 1. Status is forced to 1 whatever the caller sent.
			var tableName = "OrganizationSN";
			if (string.IsNullOrEmpty(model.OrganNO))
			{
				model.OrganNO = (DBFactory.KernelFactory.Value.Context.GetNextIncrement(tableName, 100, 1)).ToString();
			}
			model.Status = 1;
			access.Insert(model);
			return OutSuccess("新增成功", model);
		}

		/// <summary>
		/// 更新机构表
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<SSO_Organization> UpdateOrgan(SSO_Organization model)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			// ParentId and DataAreaCodeList are not copied, so moving an organisation or changing
			// its data areas cannot be done here; SetOrganDataArea handles data areas.
			var mod = access.Single(model.ID);
			if (mod != null)
			{
				mod.Desc = model.Desc;
				mod.Name = model.Name;
				mod.OrganNO = model.OrganNO;
				mod.OrganOrder = model.OrganOrder;
				mod.DataAreaEnable = model.DataAreaEnable;
				mod.Status = model.Status;
				//更新操作日志
				RenderEBUI(mod, model);
				access.Update(mod);
				return OutSuccess<SSO_Organization>("更新成功", mod);
			}
			return OutError<SSO_Organization>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除机构和机构下的用户数据
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public AnyDTO DeleteOrgan(string id)
		{
			// An organisation that has child organisations is refused. Otherwise its membership
			// rows are removed first, then the organisation row itself.
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var uoAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var mod = access.Single(id);
			if (mod != null)
			{
				if (access.HasChildOrganOfId(id))
				{
					return OutError("活动状态的不允许删除");
				}
				uoAccess.DelUsersOfOrgan(id);
				access.Delete(id);
				return OutSuccess("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 复制机构
		/// </summary>
		/// <param name="objId"></param>
		/// <returns></returns>
		public AnyDTO CopyOrgan(string objId)
		{
			// The loaded entity itself gets a new GUID id and a suffixed name, then is inserted as
			// a new row. Parent, number, data areas and status all carry over. Membership links
			// are not copied.
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var mod = access.Single(objId);
			if (mod != null)
			{
				mod.ID = Guid.NewGuid().ToString();
				mod.Name = mod.Name + "[复制]";
				access.Insert(mod);
				return OutSuccess("新增成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 变更机构状态
		/// </summary>
		/// <param name="id"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public AnyDTO ChangeOrganStatus(string id, int status, EntityBase model)
		{
			// The status is stored exactly as passed, and the success message is the same for
			// every status value.
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var mod = access.Single(id);
			if (mod != null)
			{
				mod.Status = status;
				access.Update(mod);
				RenderEBUI(mod, model);
				return OutSuccess("新增成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 设置机构的数据域访问
		/// </summary>
		/// <param name="id"></param>
		/// <param name="areaCode"></param>
		/// <param name="act"></param>
		/// <returns></returns>
		public AnyDTO SetOrganDataArea(string id, string areaCode, int act)
		{
			// act 0 adds areaCode and any other value removes it. Update runs only when the list
			// actually changes, so adding an existing code or removing an absent one writes
			// nothing but still returns success.
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var mod = access.Single(id);
			if (mod != null)
			{
				//0为增加
				if (act == 0)
				{
					if (!mod.DataAreaCodeList.Contains(areaCode))
					{
						mod.DataAreaCodeList.Add(areaCode);
						access.Update(mod);
					}
				}
				//其他为删除
				else
				{
					if (mod.DataAreaCodeList.Contains(areaCode))
					{
						mod.DataAreaCodeList.Remove(areaCode);
						access.Update(mod);
					}
				}
				return AnyDTO.Success("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 分页查询机构列表
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="kw"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public List<SSO_Organization> PageOrganList(PageInfo pi, string kw, int? status = null)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.PageOrgnaList(pi, kw, status);
		}

		/// <summary>
		/// 查询机构数量
		/// </summary>
		/// <param name="kw"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public int GetOrganCount(string kw, int? status = null)
		{
			var access = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetOrganCount(kw, status);
		}
		#endregion
		#region 服务域机构用户
		/// <summary>
		/// 查询当前用户的服务域机构
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<SSO_OrganizationUser> GetOrgansOfUser(string userId)
		{
			var access = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetOrganUserListByUser(userId);
		}

		/// <summary>
		/// 查询用户所在的机构列表
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public List<SSO_Organization> GetOrganListByUserId(string userId)
		{
			// Same two-step shape as GetRoleListByUserId: the membership rows give organ ids, then
			// GetOrganListByIds loads them.
			var userAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var orgAccess = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var orgIds = userAccess.GetOrganUserListByUser(userId).Select(p => p.OrganId).ToArray();
			return orgAccess.GetOrganListByIds(orgIds);
		}

		/// <summary>
		/// 判断用户是否包含机构
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public bool HasOrganizationOfUser(string userid)
		{
			var access = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			// Passes null as the organ id; the two-argument overload below passes the caller's
			// value instead.
			return access.HasOrganOfUser(userid, null);
		}

		/// <summary>
		/// 判断用户是否包含机构
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="organid"></param>
		/// <returns></returns>
		public bool HasOrganizationOfUser(string userid, string organid)
		{
			var access = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.HasOrganOfUser(userid, organid);
		}

		/// <summary>
		/// 查询指定机构下的所有用户的关系数据
		/// </summary>
		/// <param name="organId"></param>
		/// <returns></returns>
		public List<SSO_OrganizationUser> GetUserOrganListOfOrgan(string organId)
		{
			var access = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetUserListOfOrgan(organId);
		}

		/// <summary>
		/// 查询指定机构下的所有用户
		/// </summary>
		/// <param name="organId"></param>
		/// <returns></returns>
		public List<Sys_User> GetUserListOfOrgan(string organId)
		{
			// An organisation with no members returns a new empty list without calling ListByIds.
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var uoAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var userIds = uoAccess.GetUserListOfOrgan(organId).Select(p => p.UserId).ToArray();
			if (userIds.Length > 0)
			{
				return userAccess.ListByIds(userIds);
			}
			return new List<Sys_User>();
		}

		/// <summary>
		/// 查询指定机构下用户列表
		/// </summary>
		/// <param name="organId"></param>
		/// <returns></returns>
		public List<Sys_User> GetUserListByOrganId(string organId)
		{
			// Takes the same steps and returns the same result as GetUserListOfOrgan.
			var userOrganAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var userIds = userOrganAccess.GetUserListOfOrgan(organId).Select(p => p.UserId).ToArray();
			if (userIds.Length > 0)
			{
				return userAccess.ListByIds(userIds);
			}
			return new List<Sys_User>();
		}

		/// <summary>
		/// 设置机构用户
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userIds"></param>
		/// <returns></returns>
		public AnyDTO SetOrganUsers(string id, string userIds)
		{
			// userIds must be non-null. One membership row is inserted per comma-separated piece,
			// set as not primary, not leader, and given a fixed job title. No lookup for an
			// existing link is made before each insert.
			var organAccess = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var organ = organAccess.Single(id);
			var idList = userIds.Split(',');
			if (organ != null)
			{
				foreach (var userId in idList)
				{
					var mod = new SSO_OrganizationUser();
					mod.UserId = userId;
					mod.OrganId = id;
					mod.IsPrimary = 0;
					mod.IsLeader = 0;
					mod.JobTitle = "职员";
					organUserAccess.Insert(mod);
				}
				return AnyDTO.Success("新增成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除机构用户
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userIds"></param>
		/// <returns></returns>
		public AnyDTO UnSetOrganUsers(string id, string userIds)
		{
			// Removes only the listed users' memberships in this organisation. DeleteOrgan uses
			// the one-argument DelUsersOfOrgan, which removes every membership of the
			// organisation.
			var organAccess = new OrganizationAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var organ = organAccess.Single(id);
			var idList = userIds.Split(',');
			if (organ != null)
			{
				organUserAccess.DelUsersOfOrgan(id, idList);
				return AnyDTO.Success("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 设置用户机构
		/// </summary>
		/// <param name="id"></param>
		/// <param name="organIds"></param>
		/// <returns></returns>
		public AnyDTO SetUserOrgan(string id, string organIds, EntityBase model)
		{
			// This is the user-side counterpart. Each organ id is linked only if SingleOrganUser
			// finds no link yet, with an empty job title and neither primary nor leader flag, and
			// RenderEBII stamps the new row.
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			var organIdList = organIds.Split(',');
			if (user != null)
			{
				foreach (var organId in organIdList)
				{
					var mod = organUserAccess.SingleOrganUser(id, organId);
					if (mod == null)
					{
						mod = new SSO_OrganizationUser();
						mod.UserId = id;
						mod.OrganId = organId;
						mod.JobTitle = "";
						mod.IsPrimary = 0;
						mod.IsLeader = 0;
						RenderEBII(mod, model);
						organUserAccess.Insert(mod);
					}
				}
				return AnyDTO.Success("新增成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除用户机构
		/// </summary>
		/// <param name="id"></param>
		/// <param name="organIds"></param>
		/// <returns></returns>
		public AnyDTO UnSetUserOrgan(string id, string organIds)
		{
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			// organIds must be non-null, because it is split before the user is checked; only the
			// named memberships of this user are removed.
			var organIdList = organIds.Split(',');
			if (user != null)
			{
				organUserAccess.DelOrganOfUser(id, organIdList);
				return AnyDTO.Success("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 设置用户主机构
		/// </summary>
		/// <param name="id"></param>
		/// <param name="organId"></param>
		/// <returns></returns>
		public AnyDTO SetUserMainOrgan(string id, string organId)
		{
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			if (user != null)
			{
				// The membership whose OrganId matches becomes primary and any other primary is
				// cleared, leaving one primary at most. If none matches, all primaries are
				// cleared. Every row is written, changed or not. The stored OrganId is lowercased
				// before the comparison, so organId must be passed in lower case to match.
				var userOrganList = organUserAccess.GetOrganUserListByUser(id);
				foreach (var userorgan in userOrganList)
				{
					//设置主机构
					if (userorgan.OrganId.ToLower() == organId)
					{
						userorgan.IsPrimary = 1;
					}
					else if (userorgan.IsPrimary == 1)
					{
						userorgan.IsPrimary = 0;
					}
					organUserAccess.Update(userorgan);
				}
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 设置所在机构的领导
		/// </summary>
		/// <param name="id"></param>
		/// <param name="organIds"></param>
		/// <param name="lead"></param>
		/// <returns></returns>
		public AnyDTO SetUserOrganLeader(string id, string organIds, int lead)
		{
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			var organUserAccess = new OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
			var user = userAccess.Single(id);
			var organIdList = organIds.Split(',');
			if (user != null)
			{
				// lead is written to IsLeader on each existing membership named in organIds. Organ
				// ids the user has no membership in are skipped, not created.
				foreach (var organId in organIdList)
				{
					if (!string.IsNullOrEmpty(id))
					{
						var mod = organUserAccess.SingleOrganUser(id, organId);
						if (mod != null)
						{
							mod.IsLeader = lead;
							organUserAccess.Update(mod);
						}
					}
				}
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}
		#endregion
		#region 角色表
		/// <summary>
		/// 查询角色
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Sys_Role SingleRole(string id)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			return access.Single(id);
		}

		/// <summary>
		/// 查询角色列表
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="kw"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public List<Sys_Role> PageRoleList(PageInfo pi, string kw, int? status = null)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			return access.PageRoles(pi, kw, status);
		}

		/// <summary>
		/// 查询窗口角色列表
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
		public List<Sys_Role> GetWindowRoleList(int? status = null)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetWindowRoleList(status);
		}

		/// <summary>
		/// 新增角色
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_Role> AddRole(Sys_Role model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			// The duplicate check passes only the name, with no status or other field.
			if (access.HasRoleOfName(model.Name))
			{
				return OutError<Sys_Role>("已存在的名称");
			}
			access.Insert(model);
			return OutSuccess<Sys_Role>("新增成功", model);
		}

		/// <summary>
		/// 更新角色
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public AnyDTO<Sys_Role> UpateRole(Sys_Role model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(model.ID);
			if (o != null)
			{
				// The name check runs only when the name changes, so saving a role under its own
				// name does not collide with itself. Status, resources, data areas and permission
				// sources are not copied; each has its own method.
				if (o.Name != model.Name)
				{
					if (access.HasRoleOfName(model.Name))
					{
						return OutError<Sys_Role>("已存在的名称");
					}
				}
				o.Desc = model.Desc;
				o.Name = model.Name;
				o.ProvidingWindowService = model.ProvidingWindowService;
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return OutSuccess<Sys_Role>("更新成功", o);
			}
			return OutError<Sys_Role>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除角色
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public AnyDTO DeleteRole(string id)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			// The user links to the role are removed before the role itself. There is no existence
			// check, so an unknown id still returns success.
			urAccess.DelOfRole(id);
			access.Delete(id);
			return AnyDTO.Success("删除成功");
		}

		/// <summary>
		/// 变更角色状态
		/// </summary>
		/// <param name="id"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public AnyDTO<Sys_Role> ChangeRoleStatus(string id, int status, EntityBase model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(id);
			if (o != null)
			{
				o.Status = status;
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return OutSuccess<Sys_Role>("更新成功", o);
			}
			return OutError<Sys_Role>("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 关联角色与资源（后台专用）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="resIds"></param>
		public AnyDTO SetRoleRes(string id, string[] resIds, EntityBase model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(id);
			if (o != null)
			{
				// The resource list is replaced outright. Repeats are dropped with first order
				// kept, e.g. [m1, m2, m1] gives [m1, m2], and an empty array clears every
				// resource.
				o.ResourceIdList = new List<string>();
				foreach (var resId in resIds)
				{
					if (!o.ResourceIdList.Contains(resId))
					{
						o.ResourceIdList.Add(resId);
					}
				}
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return AnyDTO.Success("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 关联角色与数据域编码
		/// </summary>
		/// <param name="id"></param>
		/// <param name="dataAreaCodes"></param>
		/// <returns></returns>
		public AnyDTO SetRoleDataAreaCodes(string id, List<string> dataAreaCodes, EntityBase model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(id);
			if (o != null)
			{
				// The data-area list is replaced the same way, also skipping null or empty codes:
				// ["a", "", "a", "b"] gives ["a", "b"].
				o.DataAreaCodes = new List<string>();
				foreach (var code in dataAreaCodes)
				{
					if (!string.IsNullOrEmpty(code))
					{
						if (!o.DataAreaCodes.Contains(code))
						{
							o.DataAreaCodes.Add(code);
						}
					}
				}
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 关联角色与权限资源编码
		/// </summary>
		/// <param name="id"></param>
		/// <param name="resource">资源编码</param>
		/// <returns></returns>
		public AnyDTO SetRolePermissionResource(string id, string resource, EntityBase model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(id);
			if (o != null)
			{
				// The outcome depends on how UniformSplit divides resource. With three parts, the
				// first stored entry containing the third part is removed before resource is
				// appended, so at most one entry is swapped per call. With any other count,
				// resource is appended without removing anything.
				var arr = resource.UniformSplit();
				if (arr.Length == 3)
				{
					//要先删除同分系统的权限资源
					var src = o.PermissionSources.FirstOrDefault(w => w.Contains(arr[2]));
					if (src != null)
					{
						o.PermissionSources.Remove(src);
					}
				}
				//再增加权限资源
				o.PermissionSources.Add(resource);
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return AnyDTO.Success("更新成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 删除角色的权限资源
		/// </summary>
		/// <param name="id"></param>
		/// <param name="resource"></param>
		/// <returns></returns>
		public AnyDTO DelRolePermissionResource(string id, string resource, EntityBase model)
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			var o = access.Single(id);
			if (o != null)
			{
				// Removal happens only when the split yields three parts, and then it takes the
				// first entry containing the third part, which need not equal resource itself.
				// With any other count, the role is saved unchanged apart from what RenderEBUI
				// sets.
				var arr = resource.UniformSplit();
				if (arr.Length == 3)
				{
					//要先删除同分系统的权限资源
					var src = o.PermissionSources.FirstOrDefault(w => w.Contains(arr[2]));
					if (src != null)
					{
						o.PermissionSources.Remove(src);
					}
				}
				//更新操作日志
				RenderEBUI(o, model);
				access.Update(o);
				return AnyDTO.Success("删除成功");
			}
			return OutError("记录不存在，或者已被删除");
		}

		/// <summary>
		/// 查询所属角色的用户列表
		/// </summary>
		/// <param name="roleId"></param>
		/// <returns></returns>
		public List<Sys_User> GetUserListOfRole(string roleId)
		{
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
			// ListByIds receives the id array even when the role has no links, so an empty role
			// leaves the result to that method.
			var userIds = urAccess.ListOfRoleId(roleId).Select(p => p.UserId).ToArray();
			return userAccess.ListByIds(userIds);
		}

		/// <summary>
		/// 查询角色的用户列表
		/// </summary>
		/// <param name="roleId"></param>
		/// <returns></returns>
		public List<Sys_UserRole> GetUserRoleListOfRole(string roleId)
		{
			var urAccess = new SysUserRoleAccess(DBFactory.KernelFactory.Value.Context);
			return urAccess.ListOfRoleId(roleId);
		}

		/// <summary>
		/// 查询角色列表
		/// </summary>
		/// <returns></returns>
		public List<Sys_Role> GetAllRoleList()
		{
			var access = new SysRoleAccess(DBFactory.KernelFactory.Value.Context);
			return access.GetAll();
		}

		#endregion
	}
}
