-- Tables of the WeiXin manager site (T-SQL, as SQL Server runs it).
CREATE TABLE wap_weixin_MsgList (
    id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    msgType int NOT NULL DEFAULT 0,
    title nvarchar(max) NULL,
    description nvarchar(max) NULL,
    picUrl nvarchar(max) NULL,
    url nvarchar(max) NULL,
    keyWord nvarchar(500) NULL,
    defaultType bigint NOT NULL DEFAULT 0,
    makeID bigint NOT NULL DEFAULT 0,
    addTime datetime NULL
);

CREATE TABLE wap_weixin_ReceiveMsg (
    id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    weixinID nvarchar(100) NULL,
    nickname nvarchar(100) NULL,
    content nvarchar(max) NULL,
    msgType int NOT NULL DEFAULT 0,
    addtime datetime NULL,
    Replay nvarchar(max) NULL
);

CREATE TABLE wap_weixin_PlugConfig (
    id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    types nvarchar(50) NULL,
    config nvarchar(max) NULL,
    addtime datetime NULL
);

CREATE TABLE wap_weixin_Config (
    id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    publicName nvarchar(100) NULL,
    publicID nvarchar(100) NULL,
    weiXinName nvarchar(100) NULL,
    token nvarchar(100) NULL,
    AppId nvarchar(100) NULL,
    AppSecret nvarchar(100) NULL,
    addTime datetime NULL,
    publicType nvarchar(50) NULL
);

CREATE TABLE wap_weixin_Menu (
    id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    buttonID bigint NOT NULL DEFAULT 0,
    subButtonID bigint NOT NULL DEFAULT 0,
    name nvarchar(100) NULL,
    type nvarchar(20) NULL,
    typeValue nvarchar(500) NULL,
    addtime datetime NULL,
    makeID bigint NOT NULL DEFAULT 0
);

CREATE TABLE [user] (
    userid bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteid bigint NOT NULL DEFAULT 0,
    username nvarchar(100) NOT NULL,
    nickname nvarchar(100) NULL,
    password nvarchar(100) NULL,
    managerlvl nvarchar(10) NOT NULL DEFAULT '02',
    sex nvarchar(10) NULL,
    mobile nvarchar(50) NULL,
    email nvarchar(100) NULL,
    money bigint NOT NULL DEFAULT 0,
    lastloginip nvarchar(50) NULL,
    maxperpage_content bigint NOT NULL DEFAULT 10,
    remark nvarchar(max) NULL,
    headimg nvarchar(200) NULL,
    city nvarchar(100) NULL
);

-- The manager of site 1 (level 00), so that a new install can log in: admin / admin888.
INSERT INTO [user] (siteid, username, nickname, password, managerlvl, sex, mobile, email, money, lastloginip, maxperpage_content, remark, headimg, city)
VALUES (1, 'admin', 'admin', '7FEF6171469E80D32C0559F88B377245', '00', '0', '', '', 0, '', 10, '', '', '');
