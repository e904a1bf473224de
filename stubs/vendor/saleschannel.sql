-- 替身: 厂商库存服务 (stubs/Nest.Archives.cs) 的渠道表: 各公司 (ExtS2 = CID) 的 1688 店铺与其访问/刷新令牌
create table SalesChannel (
    Id uuid primary key,
    Code text default '',
    Name text default '',
    AppKey text default '',
    SecretsKey text default '',
    SessionKey text default '',
    SessionKeyExpires timestamp,
    RefreshToken text default '',
    RefreshTokenExpires timestamp,
    ExtS1 text default '',
    ExtS2 text default '',
    ExtS3 text default ''
);
