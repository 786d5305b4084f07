-- 家庭理财数据库（PostgreSQL），由 stubs/ 中的 SQL Server 替身提供给程序
create table FmAcountTable (AcountName varchar(10) primary key, AcountMoney money not null default 0);
create table FmTableUser (UserName varchar(50));
create table fenleilibiao_Table (id serial primary key, Name varchar(50), Kind int, Pid int);
create table Expsense_Kind_Table (ID serial primary key, NameKind varchar(50), shibie int);

--账户余额，未知账户为 0
create procedure IsAboveMoney(Name varchar, out sum money) language sql as
$$ select coalesce((select AcountMoney from FmAcountTable where AcountName = Name), 0::money) $$;
